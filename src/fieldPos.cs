/*
 * Base class for a spot on the field that one character walks to. It remembers the assigned
 * character and its ID, and it marks arrival when that same character enters its 2D trigger with
 * no more targets queued.
 */
using UnityEngine;

/// <summary>
/// キャラが向かう場所の基本クラス。キャラを1人だけ持つ
/// </summary>
public class fieldPos : MonoBehaviour
{
    [HideInInspector]
    public GameObject chara;
    [HideInInspector]
    public string charaID = string.Empty;
    public int orderLayer;

    /// <summary> キャラが到着したかどうか </summary>
    public bool isMoveFinish { get; private set; }

    public virtual void Awake()
    {
        init();
    }

    /// <summary> キャラを空にする </summary>
    public void init()
    {
        chara = null;
        charaID = string.Empty;
        isMoveFinish = false;
    }

    /// <summary> キャラを移動させる </summary>
    public virtual void startMoveChara(GameObject _chara, Vector2 pos)
    {
        // startMoveChara does not set chara or charaID, so callers must assign them for the
        // arrival check to pass.
        if (_chara == null) return;
        isMoveFinish = false;
        chara charaScript = _chara.GetComponent<chara>();
        charaScript.setLayer(orderLayer);
        charaScript.startMove(pos);
    }

    /// <summary> 自分のキャラが着いたら到着にする </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collider)
    {
        if (chara == null || collider.tag != "chara" || collider.gameObject != chara) return;
        chara charaScript = chara.GetComponent<chara>();
        // A character that still has positions in TargetPosPool is only passing through, so it is
        // not stopped here.
        if (charaScript.checkMyID != charaID || charaScript.TargetPosPool.Count > 0) return;
        isMoveFinish = true;
        charaScript.stopMove();
    }
}
