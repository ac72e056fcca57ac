/*
 * Runs one placement slot on the field that holds an item, one character using it and one
 * character queued at a waiting spot. Characters walk through optional outside points, then this
 * slot's transit points, then the use point or the waiting point. A trigger collision on arrival
 * hides the character, animates the item and starts a timed coroutine. When that coroutine ends,
 * the character is sent to a finish position through the item manager, the item's price is shown
 * and the waiting character is promoted. The countdown pauses on the game's stop-time event, and
 * the slot also highlights, places and removes items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class field_itemPosition : fieldPos, IPointerClickHandler {

    /// <summary>
    /// Key of this slot in the saved hasItemPos map, also passed to the item manager when
    /// characters leave.
    /// </summary>
    public int positionID;
    [SerializeField]
    private float playWaitResume = 0f;
    [SerializeField]
    private GameObject waiting;
    private GameObject item;
    [SerializeField]
    private Transform startMove;
    [SerializeField]
    private field_itemManager itemPosManager;
    [SerializeField]
    private GameObject enablePos, enablePosArrow;
    [SerializeField]
    private field_itemPosCoinBox coinBoxBalloon;
    [SerializeField]
    private GameObject cantSetCross;
    [SerializeField]
    private GameObject[] itemTransit;
    public GameObject[] finishTransitPos;
    private fieldPos waitingScript;
    private field_item itemScript;
    public int itemID { get; private set; }
    /// <summary>
    /// userAction lets a click place the manager's selected item; cantSetPos makes a click explain
    /// why it can't.
    /// </summary>
    private bool userAction = false, cantSetPos = false;
    private WaitForSeconds waitTime = new WaitForSeconds(1.0f);
    private WaitForSeconds nextWaitingCharaWaitTime;
    /// <summary>
    /// Both the handle and the enumerator are kept: the enumerator lets stopTime resume the same
    /// countdown, and the handle lets other methods stop it.
    /// </summary>
    private Coroutine moveCharaCorutine;
    private IEnumerator moveCharaIenumrator;
    /// <summary>
    /// Price total that showPrice buffers while no item exists; setItem shows and clears it once
    /// the item is created.
    /// </summary>
    private int ifFirstLoadNullItem = 0;

    public override void Awake() {
        base.Awake();
        if (playWaitResume > 0f) {
            nextWaitingCharaWaitTime = new WaitForSeconds(playWaitResume);
        }
        waitingScript = waiting.GetComponent<fieldPos>();
        // Sets z from y so depth follows vertical position, e.g. y = -2 gives z = -0.04.
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.y * 0.02f);
        gameManager.instance.stopTimeEvent.AddListener(stopTime);
        enablePos.SetActive(false);
        enablePosArrow.SetActive(false);
        cantSetCross.SetActive(false);
    }

    /// <summary>
    /// Creates the item from the manager's prefab as a child of this slot, records it in the save
    /// under positionID and tells the scene which item is placed.
    /// </summary>
    public void setItem(int _itemID) {
        itemID = _itemID;
        item = Instantiate(itemPosManager.item, itemPosManager.item.transform.position, Quaternion.identity);
        itemScript = item.GetComponent<field_item>();
        itemScript.setItemID(itemID);
        item.transform.SetParent(transform, false);
        dataManager.instance.saveObj.hasItemPos[positionID] = itemID;
        fieldSean.instance.setPositionToChara(itemID);

        // Shows prices that arrived before the item existed, e.g. two charges of 30 appear as one
        // balloon of 60.
        if (ifFirstLoadNullItem > 0) {
            showPrice(ifFirstLoadNullItem);
            ifFirstLoadNullItem = 0;
        }
    }

    /// <summary>
    /// Claims the use point if it is free and starts the walk: the first point goes to
    /// startMoveChara and every later one is queued with addNextPosition. Returns true whenever the
    /// slot holds a character afterwards, including one that was already there before the call.
    /// </summary>
    public bool setAndStartMoveChara(GameObject _chara, string _charaID, GameObject[] goItemTransitPos) {
        chara charaScript = _chara.GetComponent<chara>();
        if (chara == null) {
            chara = _chara;
            charaID = _charaID;

            if (goItemTransitPos != null) {
                startMoveChara(_chara, goItemTransitPos[0].transform.position);
                for (int i = 1 ; i < goItemTransitPos.Length ; i++) {
                    charaScript.addNextPosition(goItemTransitPos[i].transform.position);
                }
                if (itemTransit.Length > 0) {
                    for (int i = 0 ; i < itemTransit.Length ; i++) {
                        charaScript.addNextPosition(itemTransit[i].transform.position);
                    }
                }
                charaScript.addNextPosition(enablePos.transform.position);
            } else {
                if (itemTransit.Length > 0) {
                    startMoveChara(_chara, itemTransit[0].transform.position);
                    for (int i = 1 ; i < itemTransit.Length ; i++) {
                        charaScript.addNextPosition(itemTransit[i].transform.position);
                    }
                    charaScript.addNextPosition(enablePos.transform.position);
                } else {
                    startMoveChara(_chara, enablePos.transform.position);
                }
            }
        }
        return chara != null;
    }

    /// <summary>
    /// Same routing as setAndStartMoveChara, but it claims and ends at the waiting spot, storing
    /// the character in that spot's fieldPos.
    /// </summary>
    public bool setAndStartMoveCharaWaiting(GameObject _chara, string _charaID, GameObject[] goItemTransitPos) {
        chara charaScript = _chara.GetComponent<chara>();
        if (waitingScript.chara == null) {
            waitingScript.chara = _chara;
            waitingScript.charaID = _charaID;

            if (goItemTransitPos != null) {
                startMoveChara(_chara, goItemTransitPos[0].transform.position);
                for (int i = 1 ; i < goItemTransitPos.Length ; i++) {
                    charaScript.addNextPosition(goItemTransitPos[i].transform.position);
                }
                if (itemTransit.Length > 0) {
                    for (int i = 0 ; i < itemTransit.Length ; i++) {
                        charaScript.addNextPosition(itemTransit[i].transform.position);
                    }
                }
                charaScript.addNextPosition(waiting.transform.position);
            } else {
                if (itemTransit.Length > 0) {
                    startMoveChara(_chara, itemTransit[0].transform.position);
                    for (int i = 1 ; i < itemTransit.Length ; i++) {
                        charaScript.addNextPosition(itemTransit[i].transform.position);
                    }
                    charaScript.addNextPosition(waiting.transform.position);
                } else {
                    startMoveChara(_chara, waiting.transform.position);
                }
            }
        }
        return waitingScript.chara != null;
    }

    protected override void OnTriggerEnter2D(Collider2D collider) {
        base.OnTriggerEnter2D(collider);
        // Only the character this slot expects reacts to the trigger.
        if (collider.tag == "chara" && collider.gameObject.GetComponent<chara>().checkMyID == charaID) {
            chara = collider.gameObject;
            chara charaScript = chara.GetComponent<chara>();
            // Its route is cleared so it doesn't keep walking when shown again.
            chara.SetActive(false);
            charaScript.clearAllNextPosition();

            itemScript.startAnime(charaScript.CharaID);
            moveCharaCorutine = StartCoroutine(moveCharaIenumrator = playWaitAndComWaitPosChara());
        }
    }

    /// <summary>
    /// Use timer: each loop waits one second and decrements PlayTime until the value is no longer
    /// positive, then one more tick ends the loop. With PlayTime 3 it counts 3→2→1→0 and breaks on
    /// the fourth tick, so a use lasts about 4 seconds.
    /// </summary>
    private IEnumerator playWaitAndComWaitPosChara() {
        float waitSecons = fieldSean.instance.PlayTime;
        while (true) {
            yield return waitTime;
            if (waitSecons > 0) {
                waitSecons--;
            } else {
                break;
            }
        }

        itemScript.stopAnime();
        if (chara != null) {
            chara.transform.position = startMove.position;
            chara.SetActive(true);
            itemPosManager.goFinishPosition(chara, positionID, isMoveFinish);
            showPrice(itemScript.Money);
        }
        // This slot's init() runs before the waiting character is copied into chara and charaID.
        init();
        if (waitingScript.chara != null) {
            chara = waitingScript.chara;
            charaID = waitingScript.charaID;
            yield return nextWaitingCharaWaitTime;
            // A waiting character that already arrived gets a fresh walk; one still walking gets
            // the use point appended to its route.
            if (waitingScript.isMoveFinish) {
                waitingScript.startMoveChara(chara, enablePos.transform.position);
            } else {
                chara.GetComponent<chara>().addNextPosition(enablePos.transform.position);
            }
            waitingScript.init();
        }
        moveCharaIenumrator = null;
        moveCharaCorutine = null;
    }

    /// <summary>
    /// Stops the stored enumerator to pause and starts it again to resume; Unity continues a
    /// restarted enumerator from its last yield, so the remaining countdown is kept. Does nothing
    /// when no countdown is running.
    /// </summary>
    private void stopTime(bool isStop) {
        if (moveCharaIenumrator == null || moveCharaCorutine == null) {
            return;
        }
        if (isStop) {
            StopCoroutine(moveCharaIenumrator);
        } else {
            moveCharaCorutine = StartCoroutine(moveCharaIenumrator);
        }
    }

    /// <summary>
    /// Returns 0 to 2: the active character plus the waiting one.
    /// </summary>
    public int hasAndWaitCharaCount() {
        int count = 0;
        if (chara != null) {
            count++;
        }
        if (waitingScript.chara != null) {
            count++;
        }
        return count;
    }

    /// <summary>
    /// E.g. Money 50 and 3 characters show 150; a count of zero or less shows nothing.
    /// </summary>
    public void beforeHasLoadCharaPriceCount(int charaCount) {
        if (charaCount <= 0) {
            return;
        }
        showPrice(itemScript.Money * charaCount);
    }

    public void showPrice(int price) {
        if (price <= 0) {
            return;
        }

        if (itemScript == null) {
            ifFirstLoadNullItem += price;
            return;
        }

        coinBoxBalloon.showPrice(price);
    }

    /// <summary>
    /// No item means never free, and an empty point means free. A positive charaID evicts an
    /// occupant whose CharaID is 0: its countdown stops, and if it had already arrived it is shown
    /// and paid before being sent off. Returns whether the point is empty afterwards.
    /// </summary>
    public bool notHasChara(int charaID) {
        if (item == null) {
            return false;
        }

        if (chara == null) {
            return true;
        }

        if (charaID > 0 && chara.GetComponent<chara>().CharaID == 0) {
            if (moveCharaCorutine != null) {
                StopCoroutine(moveCharaCorutine);
                moveCharaCorutine = null;
            }
            if (isMoveFinish) {
                itemScript.stopAnime();
                chara.transform.position = startMove.position;
                chara.SetActive(true);
                showPrice(itemScript.Money);
            }
            itemPosManager.goFinishPosition(chara, positionID, isMoveFinish);
            init();
        }
        return chara == null;
    }

    /// <summary>
    /// Same rule for the waiting spot, with no payment because a waiting character isn't using the
    /// item.
    /// </summary>
    public bool notHasCharaWaiting(int charaID) {
        if (item == null) {
            return false;
        }
        if (waitingScript.chara == null) {
            return true;
        }

        if (charaID > 0 && waitingScript.chara.GetComponent<chara>().CharaID == 0) {
            itemPosManager.goFinishPosition(waitingScript.chara, positionID, waitingScript.isMoveFinish);
            waitingScript.init();
        }
        return waitingScript.chara == null;
    }

    public bool canDoSetChara(int charaID) {
        if (item == null) {
            return false;
        }

        int index = System.Array.IndexOf(itemScript.PlayCharaID, charaID);
        return index >= 0;
    }

    /// <summary>
    /// Three display states: placeable (marker and arrow, a click places), refused (marker and
    /// cross, a click explains) and hidden (a click does nothing).
    /// </summary>
    public void showEnablePosition() {
        userAction = true;
        cantSetPos = false;
        cantSetCross.SetActive(false);
        enablePos.SetActive(true);
        enablePosArrow.SetActive(true);
    }

    public void cantSetPosition() {
        userAction = false;
        cantSetPos = true;
        cantSetCross.SetActive(true);
        enablePos.SetActive(true);
        enablePosArrow.SetActive(false);
    }

    public void hideEnablePosition() {
        userAction = false;
        cantSetPos = false;
        cantSetCross.SetActive(false);
        enablePos.SetActive(false);
        enablePosArrow.SetActive(false);
    }

    public bool hasItemID(int itemID) {
        return item != null && item.GetComponent<field_item>().ItemID == itemID;
    }

    /// <summary>
    /// A mismatched itemID is only logged; the slot is still cleared.
    /// </summary>
    public void disableItem(int itemID) {
        if (item != null && itemScript.ItemID != itemID) {
            Debug.LogError("field_itemPosition disableItem itemIDが違うよ");
        }
        commentManager.instance.showEvent(commentEvent.removeItem, contentsType.item, 0);
        resetItemAndAllChara();
    }

    /// <summary>
    /// Stops the countdown in both forms, makes the active character visible and releases it and
    /// the waiting one to finish positions. Then removes the item from the save, the scene mapping
    /// and the scene, marks it DISABLE and sets itemID to -1. The coin balloon animation runs even
    /// when no item was present.
    /// </summary>
    public void resetItemAndAllChara() {
        if (moveCharaIenumrator != null) {
            StopCoroutine(moveCharaIenumrator);
            moveCharaIenumrator = null;
        }
        if (moveCharaCorutine != null) {
            StopCoroutine(moveCharaCorutine);
            moveCharaCorutine = null;
        }
        if (chara != null) {
            chara.SetActive(true);
            itemPosManager.goFinishPosition(chara, positionID, isMoveFinish);
            init();
        }
        if (waitingScript.chara != null) {
            itemPosManager.goFinishPosition(waitingScript.chara, positionID, waitingScript.isMoveFinish);
            waitingScript.init();
        }
        if (item != null) {
            dataManager.instance.saveObj.hasItemPos.Remove(positionID);
            fieldSean.instance.removePositionToChara(itemScript.ItemID);
            dataManager.instance.saveObj.itemSituation[itemScript.ItemID] = itemSituation.DISABLE;
            Destroy(item);
            item = null;
            itemScript = null;
            itemID = -1;
        }
        coinBoxBalloon.clickGoCoinAnime();
    }

    /// <summary>
    /// Destroys up to maxCount characters, paying the item's price for each, and returns how many
    /// were destroyed. With both slots filled, maxCount 1 destroys the active character, promotes
    /// the waiting one and returns 1; maxCount 2 destroys both. With only a waiting character and
    /// maxCount 1, the waiting one is destroyed.
    /// </summary>
    public int destroyChara(int maxCount) {
        if (maxCount <= 0) {
            return 0;
        }
        int destroyCount = 0;
        if (moveCharaIenumrator != null) {
            StopCoroutine(moveCharaIenumrator);
            moveCharaIenumrator = null;
        }
        if (moveCharaCorutine != null) {
            StopCoroutine(moveCharaCorutine);
            moveCharaCorutine = null;
        }
        if (chara != null) {
            chara charaScript = chara.GetComponent<chara>();
            charaScript.destroyChara();
            showPrice(itemScript.Money);
            init();
            if (item != null) {
                itemScript.stopAnime();
            }
            destroyCount++;
        }
        if (destroyCount == maxCount) {
            if (waitingScript.chara != null) {
                chara = waitingScript.chara;
                charaID = waitingScript.charaID;
                if (waitingScript.isMoveFinish) {
                    waitingScript.startMoveChara(chara, enablePos.transform.position);
                } else {
                    // A still-walking character gets the use point through
                    // clearNextLastAndAddPosition, not the append used by the countdown.
                    chara.GetComponent<chara>().clearNextLastAndAddPosition(enablePos.transform.position);
                }
                waitingScript.init();
            }
            return destroyCount;
        }
        if (waitingScript.chara != null) {
            chara charaScript = waitingScript.chara.GetComponent<chara>();
            charaScript.destroyChara();
            showPrice(itemScript.Money);
            waitingScript.init();
            destroyCount++;
        }

        return destroyCount;
    }

    public void OnPointerClick(PointerEventData eventData) {
        // When placement is refused and an item is selected, a dialog explains why; the text is
        // chosen by inOrOut being 1 or any other value.
        if (cantSetPos && itemPosManager.itemID >= 0) {
            int inOrOut = dataManager.instance.itemState.param[itemPosManager.itemID].inOrOut;
            string reson = string.Empty;
            if (inOrOut == 1) {
                reson = "部屋用アイテムを外に置くことはできません。(確認方法：「お店」でアイテムをタップすると上側に表示されます)";
            } else {
                reson = "外用アイテムを室内に置くことはできません。(確認方法：「お店」でアイテムをタップをすると上側に表示されます)";
            }
            yesNobox.instance.setText(reson, "OK");
            yesNobox.instance.setActive(true);
        }

        if (!userAction) {
            return;
        }

        soundManager.instance.PlaySe("set_item", soundManger_clipState.SE);
        // Any existing item and its characters are cleared before the selected item is placed.
        resetItemAndAllChara();
        setItem(itemPosManager.itemID);
        if (!dataManager.instance.saveObj.hasTutorial) {
            commentManager.instance.showEvent(commentEvent.setItem, contentsType.item, itemPosManager.itemID);
        }
        gameManager.instance.tutorial(tutorialType.setItem, itemPosManager.itemID);
        // Hides every slot's highlight through the manager.
        itemPosManager.hideCanDoSetItemPos();
    }
}
