/*
 * Reuses inactive children of a parent object as a pool, and creates a new child from the prefab
 * when none is free. setObjectPool must run before GetInstance, since both fields start unset.
 */
using UnityEngine;

/// <summary>
/// オブジェクトプール。非アクティブの子を使い回し、なければ作る
/// </summary>
public class Pool : MonoBehaviour
{
    GameObject prefab;
    GameObject parent;

    public void setObjectPool(GameObject _prefab, GameObject _parent)
    {
        prefab = _prefab;
        parent = _parent;
    }

    public GameObject GetInstance()
    {
        foreach (Transform child in parent.transform)
        {
            // A child is reused only if its tag matches the prefab's tag, so several prefabs can
            // share one parent when their tags differ.
            if (child.gameObject.tag == prefab.tag && !child.gameObject.activeSelf)
            {
                child.gameObject.SetActive(true);
                return child.gameObject;
            }
        }
        GameObject obj = Instantiate(prefab, parent.transform.position, Quaternion.identity);
        obj.transform.SetParent(parent.transform, true);
        obj.SetActive(true);
        return obj;
    }
}
