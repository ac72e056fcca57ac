/*
 * Clickable field character that plays one of several serialized animation setups and pays
 * OmochiGetMoney per click. Its collider starts disabled and is enabled only when more than 320
 * seconds passed between close and open, either on start (not on first access) or on resume. A
 * click disables it again and shows an effect for two seconds. The object destroys itself once no
 * camera renders it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class field_omochi : paraparaAnime, IPointerClickHandler {
    [SerializeField]
    private omochiAnimeSetting[] animSetting;
    [SerializeField]
    private omochiAnimeSetting sleepSetting;
    [SerializeField]
    private omochiAnimeSetting isShowChikuwaAfterSetting;
    [SerializeField]
    private GameObject omochi, effect;
    [SerializeField]
    private GameObject fieldGetMoneyWrap;
    [SerializeField]
    private field_howGetMoney fieldGetMoney;
    private WaitForSeconds waitTime = new WaitForSeconds(2f);

    [System.Serializable]
    private struct omochiAnimeSetting {
        [SerializeField]
        public string name;
        public float speed;
        public int intervalCount;
        public float interval;
        public bool useAnime;
        public Vector3 pos;
        public string sortingLayer;
    }

    private void Start() {
        GetComponent<BoxCollider2D>().enabled = false;
        if (!dataManager.instance.isFirstAcessApp && gameManager.instance.closeToOpenSeconds > 320f) {
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    private void OnApplicationPause(bool isPause) {
        if (!isPause && gameManager.instance.closeToOpenSeconds > 320f) {
            GetComponent<BoxCollider2D>().enabled = true;
        }
    }

    public void show(bool isOmochiAndChikuwa, bool isShowChikuwa = false) {
        if (isOmochiAndChikuwa) {
            startAnime(sleepSetting);
        } else if (isShowChikuwa) {
            startAnime(isShowChikuwaAfterSetting);
        } else {
            // Uses the last entry, or the one before it when the room sprite name is empty or
            // "room1"; with 3 entries that is index 2 or 1.
            int setID = animSetting.Length - 1;
            if (string.IsNullOrEmpty(dataManager.instance.saveObj.roomSpriteName) || dataManager.instance.saveObj.roomSpriteName == "room1") {
                setID -= 1;
            }
            startAnime(animSetting[setID]);
        }
    }

    /// <summary>
    /// Animated settings play sliced frames through _startAnime; others show one static sprite. Z
    /// follows y, and the sorting layer comes from the setting.
    /// </summary>
    private void startAnime(omochiAnimeSetting animation) {
        if (animation.useAnime) {
            _startAnime(dataManager.instance.loadSliceSprite(contentsType.omochi, animation.name), animation.speed, animation.intervalCount, animation.interval);
        } else {
            render.sprite = dataManager.instance.loadSprite(contentsType.omochi, animation.name);
        }
        this.transform.position = new Vector3(animation.pos.x, animation.pos.y, animation.pos.y * 0.02f);
        render.sortingLayerName = animation.sortingLayer;
    }

    public void OnPointerClick(PointerEventData eventData) {
        GetComponent<BoxCollider2D>().enabled = false;
        Vector3 pos = omochi.transform.position;
        pos.y += 1.5f;
        fieldGetMoneyWrap.transform.position = pos;
        effect.SetActive(true);
        StartCoroutine(delayClick());
        soundManager.instance.PlaySe("get_present", soundManger_clipState.SE);
    }

    /// <summary>
    /// Money is added at once, before the two-second wait.
    /// </summary>
    private IEnumerator delayClick() {
        gameManager.instance.addAndShowMoney(gameManager.instance.OmochiGetMoney, false);
        fieldGetMoney.howGetMoney(gameManager.instance.OmochiGetMoney);
        yield return waitTime;
        effect.SetActive(false);
    }

    private void OnBecameInvisible() {
        Destroy(this.gameObject);
    }
}
