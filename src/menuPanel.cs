/*
 * Base class for menu panels. The back button asks animateMenuPanels to close this panel by its
 * panelName, and overrides of Awake must call base.Awake to keep that.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メニューパネルの基本クラス。戻るボタンで閉じる
/// </summary>
public class menuPanel : MonoBehaviour
{
    [SerializeField]
    protected animateMenuPanels animateMenuPanels;
    [SerializeField]
    protected panelName myPanelName;
    public Button backBtn;

    public virtual void Awake()
    {
        backBtn.onClick.AddListener(close);
    }

    public virtual void close()
    {
        animateMenuPanels.close(myPanelName);
    }
}
