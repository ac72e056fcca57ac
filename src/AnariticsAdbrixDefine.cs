/*
 * Holds the iOS app key and hash key strings as read-only static fields.
 */
using UnityEngine;

public static class AnariticsAdbrixDefine{
    public static readonly string APP_KEY_IOS = "YOUR_APP_KEY";
    public static readonly string HASH_KEY_IOS = "YOUR_HASH_KEY";   
}
