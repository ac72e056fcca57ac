/*
 * Field present that pays PresentGetMoney after the player watches a rewarded video. Until a video
 * is loaded, it stays hidden and unclickable, polling every half second. A click opens a yes/no
 * dialog: yes shows the video, and no unsubscribes and destroys the present. Ad events only set
 * flags; Update pays once reward and close are both seen, then the present shows a result dialog
 * and destroys itself one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class field_present : MonoBehaviour, IPointerClickHandler {

    [SerializeField]
    private GameObject present;
    [SerializeField]
    private GameObject effect;
    [SerializeField]
    private BoxCollider2D col;
    [SerializeField]
    private GameObject fieldGetMoneyWrap;
    [SerializeField]
    private field_howGetMoney fieldGetMoney;
    private bool endVideoAd, closedVideoAd, clickObj;
    private WaitForSeconds waitTime = new WaitForSeconds(1f);
    private WaitForSeconds nowCheckVideoAdWaitTime = new WaitForSeconds(0.5f);

    private void Awake() {
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.y * 0.02f);
        admobManager.instance.admobEvent.AddListener(admobEvent);
    }

    private void Start() {
        if (!admobManager.instance.isloadedVideo()) {
            StartCoroutine(checkLoadVideoAd());
        }
    }

    /// <summary>
    /// Replaces the serialized money display targets with the given ones.
    /// </summary>
    public void init(GameObject fieldGetMoneyWrap, field_howGetMoney fieldGetMoney) {
        this.fieldGetMoneyWrap = fieldGetMoneyWrap;
        this.fieldGetMoney = fieldGetMoney;
    }

    private void Update() {
        if (endVideoAd && closedVideoAd) {
            endVideoAd = false;
            closedVideoAd = false;
            fnishVideoAdAddCoin();
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        // The collider doubles as a guard, so clicks are ignored while the dialog or video is
        // pending.
        if (!col.enabled) {
            return;
        }

        col.enabled = false;

        // 確認画面を表示
        yesNobox.instance.setText(string.Format("動画を見ると\n<size=22>{0}コイン</size>\n貰えます", gameManager.instance.PresentGetMoney), "みる", "みない");
        yesNobox.instance.setEvent(
            delegate () {
                clickObj = true;
                admobManager.instance.showVideo();
            },
            delegate () {
                admobManager.instance.admobEvent.RemoveListener(admobEvent);
                Destroy(this.gameObject);
            }
        );

        yesNobox.instance.setActive(true);
    }

    private void fnishVideoAdAddCoin() {
        StartCoroutine(_FnishVideoAdAddCoin());
    }

    private IEnumerator _FnishVideoAdAddCoin() {
        // The collider stays off so the paid present can't be clicked again.
        col.enabled = false;
        yield return new WaitForSeconds(0.5f);
        admobManager.instance.admobEvent.RemoveListener(admobEvent);
        yesNobox.instance.setText(string.Format("<size=22>{0}コイン</size>\nゲットしました！", gameManager.instance.PresentGetMoney), "OK");
        yesNobox.instance.setActive(true);
        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
        Vector3 fieldGetMoneyPos = present.transform.position;
        fieldGetMoneyPos.y += 1.5f;
        fieldGetMoneyWrap.transform.position = fieldGetMoneyPos;
        effect.SetActive(true);
        present.SetActive(false);
        StartCoroutine(delayClick());
    }

    private IEnumerator delayClick() {
        gameManager.instance.addAndShowMoney(gameManager.instance.PresentGetMoney, false);
        fieldGetMoney.howGetMoney(gameManager.instance.PresentGetMoney);
        yield return waitTime;
        effect.SetActive(false);
        Destroy(this.gameObject);
    }

    private void admobEvent(admob_type type, admob_state state) {
        // Ad events that this present didn't start are ignored.
        if (!clickObj) {
            return;
        }
        if (type == admob_type.video && state == admob_state.reword) {
            endVideoAd = true;
        }
        // A close with no prior reward counts as skipped: the flags reset and the present becomes
        // clickable again.
        if (type == admob_type.video && state == admob_state.closed) {
            closedVideoAd = true;
            if (!endVideoAd) {
                closedVideoAd = false;
                clickObj = false;
                col.enabled = true;
            }
        }
    }

    private IEnumerator checkLoadVideoAd() {
        col.enabled = false;
        present.SetActive(false);
        admobManager.instance.loadVideo();
        while (true) {
            if (admobManager.instance.isloadedVideo()) {
                col.enabled = true;
                present.SetActive(true);
                break;
            }
            yield return nowCheckVideoAdWaitTime;
        }
    }
}
