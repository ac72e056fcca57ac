/*
 * Icon in a menu panel that raises tapIcon with itself on a click, so one listener can handle many
 * icons and read myID from the sender.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// パネルに並ぶアイコン。タップすると自分を知らせる
/// </summary>
public class menuPanelIcons : MonoBehaviour
{
    [HideInInspector]
    public int myID;
    public GameObject item;
    public Image ItemSprite;
    public Text price;
    public Button btn;
    public GameObject completeObj;
    public TapIconEvent tapIcon = new TapIconEvent();

    protected virtual void Awake()
    {
        btn.onClick.AddListener(() => { tapIcon.Invoke(this); });
    }
}
