/*
 * Passes this object's enable and disable calls on to wrap's myOnEnable and myOnDisable.
 */
using UnityEngine;

public class levelPanel_Inner : MonoBehaviour
{
    [SerializeField]
    levelUpPanel wrap;

    void OnEnable()
    {
        wrap.myOnEnable();
    }

    void OnDisable()
    {
        wrap.myOnDisable();
    }
}
