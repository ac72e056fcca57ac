/*
 * Loads assets from Resources asynchronously through a lazily created singleton that survives
 * scene loads. Callers run load as a coroutine and receive the asset, or null, in the callback.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// アセットを読み込む (bundle名/asset名)。なければnullを返す
/// </summary>
public class assetLoader : MonoBehaviour
{
    private static assetLoader _instance;
    public static assetLoader instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("assetLoader");
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<assetLoader>();
            }
            return _instance;
        }
    }

    public IEnumerator load<T>(string bundleName, string assetName, Action<T> callBack) where T : UnityEngine.Object
    {
        // The path is bundleName/assetName inside a Resources folder; a missing asset or one of
        // another type arrives as null after the cast.
        ResourceRequest req = Resources.LoadAsync(bundleName + "/" + assetName);
        while (!req.isDone)
        {
            yield return null;
        }
        callBack(req.asset as T);
    }
}
