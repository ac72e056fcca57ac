/*
 * Passes this object's OnEnable and Update calls to subscribers through two events that start out
 * as no-op handlers.
 */
using UnityEngine;

public class flyerPanelInner : MonoBehaviour
{
    public event System.Action myOnEnable = () => { };
    public event System.Action myUpdate = () => { };

    void OnEnable()
    {
       myOnEnable();
    }
    void Update()
    {
        myUpdate();
    }
}
