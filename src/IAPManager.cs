/// <summary>
/// 課金処理 (UnityIAPStoreListener) の置き場所。gameManagerが作る
/// </summary>
public static class IAPManager
{
    public static UnityIAPStoreListener instance { get; set; }
}
