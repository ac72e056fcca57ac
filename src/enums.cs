/*
 * Shared enums for content kinds, item and level states, panels, tutorial steps, ads, purchases
 * and flyers, plus serializable UnityEvent subclasses that let the inspector wire listeners with
 * typed arguments.
 */
using UnityEngine.Events;

/// <summary>読み込むコンテンツの種類 (dataManager.resoucePathのkey)</summary>
public enum contentsType { chara = 0, item = 1, item2 = 2, food = 3, story = 4, level = 5, chikuwa = 6, omochi = 7, flyer = 8, money = 9, other = 10, empty = 11 }

/// <summary>アイテムの状態 (ボタン画像の順番)</summary>
public enum itemSituation { SALE, BUY, SET, DISABLE, none }

/// <summary>item2のtype</summary>
public enum itemType { onir = 1, room = 2, field = 3 }

/// <summary>レベルアップの目標</summary>
public enum levelDataGoal { empty, item, food, table, room, field, story, money, chara, reaChara, complete }

public enum levelUpState { standardLevelUp, completeLevel, end }

public enum panelName { empty, store, chara, story, flyer, level, info, buyCoin }

public enum tutorialType { firstAccessApp, finishFirstStory, noGohan, buyItem, setItem, noOsumousan, endTutorial }

public enum admob_type { video, interestial, banner, all }

public enum admob_state { loaded, failed, started, reword, closing, closed }

public enum IAPType { initSuccess, initFail, initUI, updateUI, nowLoading, buyItemSuccess, buyItemFail, buyItemSuccessNetworkMessage }

public enum IAPItemState { idle, waitLoading }

/// <summary>
/// free or buy decides the spawn count (3 or 5) in clickAddChara and the animator trigger in
/// flyerAnime.
/// </summary>
public enum flyerType { free, buy }

public enum charaMoveState { idle, walk, eat }

public enum commentEvent { buyItem, setItem, removeItem, levelUp, thanksShare, flyerStart }

/// <summary>
/// gameManager's IAPEvent handler listens to this; the string is a product ID on success and a
/// message to show otherwise.
/// </summary>
[System.Serializable]
public class iapEvent : UnityEvent<IAPType, string> { }
[System.Serializable]
public class iapClickBuyBtnEvent : UnityEvent<int> { }
[System.Serializable]
public class AdmobEvent : UnityEvent<admob_type, admob_state> { }
/// <summary>
/// Passes the tapped icon itself and is raised by menuPanelIcons on a button click.
/// </summary>
[System.Serializable]
public class TapIconEvent : UnityEvent<menuPanelIcons> { }
