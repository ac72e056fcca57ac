// Stand-in for VoxelBusters native plugins' share sheet: no device share sheet here; the sheet is
// written to the share outbox (social.Share.outbox) and reported as shared.
using System;

namespace VoxelBusters.AssetPackage { }

namespace VoxelBusters.NativePlugins
{
    public enum eShareResult { CLOSED }
    public class ShareSheet
    {
        public string Text;
        public bool hasScreenShot { get; private set; }
        public void AttachScreenShot() { hasScreenShot = true; }
    }
    public static class NPBinding
    {
        public static readonly SharingView Sharing = new SharingView();
        public class SharingView
        {
            public void ShowView(ShareSheet sheet, Action<eShareResult> onFinish)
            {
                UnityEngine.Debug.Log("share: sheet: " + sheet.Text);
                social.Share.outbox.Add("sheet: " + sheet.Text + (sheet.hasScreenShot ? " [screenshot]" : string.Empty));
                onFinish(eShareResult.CLOSED);
            }
        }
    }
}
