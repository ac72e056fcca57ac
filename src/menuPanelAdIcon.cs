/*
 * Store ad icon whose button opens the URL given to setUrl; the URL is read at tap time, so it can
 * change after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// お店に並ぶ広告アイコン。タップでURLを開く
/// </summary>
public class menuPanelAdIcon : MonoBehaviour
{
    [SerializeField] Image render;
    [SerializeField] Button btn;
    string url;

    void Awake()
    {
        btn.onClick.AddListener(() => { Application.OpenURL(url); });
    }

    public void setUrl(string _url)
    {
        url = _url;
    }

    public void setSprite(Sprite sprite)
    {
        render.sprite = sprite;
    }
}
