// Stand-ins for the IGAWorks Adbrix analytics SDKs (Android: IgaworksUnityAOS, iOS: AdBrixPluginIOS):
// nothing is sent; each call is recorded in calls.
using System.Collections.Generic;

namespace IgaworksUnityAOS
{
    public static class IgaworksUnityPluginAOS
    {
        public enum CohortVariable { COHORT_1, COHORT_2, COHORT_3 }
        public static readonly List<string> calls = new List<string>();
        public static void InitPlugin() { calls.Add("InitPlugin"); }
        public static class Common
        {
            public static void startApplication() { calls.Add("startApplication"); }
            public static void startSession() { calls.Add("startSession"); }
            public static void endSession() { calls.Add("endSession"); }
        }
        public static class Adbrix
        {
            public static class Currency
            {
                public const string JP_JPY = "JPY", US_USD = "USD", EU_EUR = "EUR", UK_GBP = "GBP", HK_HKD = "HKD", KR_KRW = "KRW";
            }
            public static void firstTimeExperience(string name) { calls.Add("firstTimeExperience " + name); }
            public static void retention(string name, string param) { calls.Add("retention " + name + " " + param); }
            public static void setCustomCohort(CohortVariable v, string name) { calls.Add("cohort " + v + " " + name); }
            /// <summary>
            /// Records only orderId, productId, price and currency; productName, quantity and
            /// category are ignored here, unlike the real SDK, which reports them with the
            /// purchase.
            /// </summary>
            public static void purchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
            {
                calls.Add("purchase " + orderId + " " + productId + " " + price + " " + currency);
            }
        }
    }
}

public class AdBrixPluginIOS : UnityEngine.MonoBehaviour
{
    public enum AdBrixCurrency { KR_KRW, US_USD, JP_JPY, EU_EUR, UK_GBP, CN_CNY, TW_TWD, HK_HKD }
    public enum AdBrixCohortVariable { COHORT_VARIABLE_1 = 1, COHORT_VARIABLE_2, COHORT_VARIABLE_3 }
    public static readonly List<string> calls = new List<string>();
    public static string AdBrixCurrencyName(int currency) { return ((AdBrixCurrency)currency).ToString(); }
    public static void FirstTimeExperience(string name) { calls.Add("FirstTimeExperience " + name); }
    public static void RetentionWithParam(string name, string param) { calls.Add("Retention " + name + " " + param); }
    public static void SetCustomCohort(int cohort, string name) { calls.Add("Cohort " + cohort + " " + name); }
    /// <summary>
    /// Here too productName, quantity and category are dropped, unlike the real SDK.
    /// </summary>
    public static void AdBrixPurchase(string orderId, string productId, string productName, double price, int quantity, string currency, string category)
    {
        calls.Add("Purchase " + orderId + " " + productId + " " + price + " " + currency);
    }
}
