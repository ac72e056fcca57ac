// Stand-in for the native social share plugin (namespace social) and its alert dialog (NativeMessenger):
// there is no phone here, so a share is written to Share.outbox and reported as done; an alert is written
// to NativeMessenger.shown and closed at once.
using System;
using System.Collections.Generic;
using System.IO;

namespace social
{
    public class Success
    {
        readonly int type;
        public Success(int type) { this.type = type; }
        public Share.Service Type() { return (Share.Service)type; }
    }
    public class Error
    {
        public enum ErrorType { UNKNOWN }
        readonly ErrorType type;
        public Error(ErrorType type) { this.type = type; }
        public ErrorType Type() { return type; }
    }
    public class Result
    {
        public Success Success { get; private set; }
        public Error Error { get; private set; }
        public bool IsSucceeded { get { return Success != null; } }
        public Result(Success success) { Success = success; }
        public Result(Error error) { Error = error; }
    }
    public static class Share
    {
        public enum Service { OTHER, TWITTER, FACEBOOK }
        public static readonly List<string> outbox = new List<string>();
        public static void Twitter(string imagePath, string text, Action<Result> callback) { post(Service.TWITTER, imagePath, text, callback); }
        public static void Facebook(string imagePath, string text, Action<Result> callback) { post(Service.FACEBOOK, imagePath, text, callback); }
        public static void Global(string imagePath, string text, Action<Result> callback) { post(Service.OTHER, imagePath, text, callback); }
        static void post(Service service, string imagePath, string text, Action<Result> callback)
        {
            UnityEngine.Debug.Log("share: " + service + ": " + text.Replace("\n", " "));
            outbox.Add(service + ": " + text + (string.IsNullOrEmpty(imagePath) ? string.Empty : " [" + Path.GetFileName(imagePath) + "]"));
            // The callback runs at once, inside the share call, and always reports success for the
            // requested service; a real share sheet answers later and can fail or be cancelled.
            callback(new Result(new Success((int)service)));
        }
    }
}

public static class NativeMessenger
{
    public static readonly List<string> shown = new List<string>();
    public static void ShowAlert(string message, Action onClose)
    {
        shown.Add(message);
        UnityEngine.Debug.Log("alert: " + message);
        onClose();
    }
}
