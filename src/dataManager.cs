/*
 * Holds the game's saved state and asset loading in one scene object. On Awake it registers a
 * static instance and loads two save objects through saveMsgPack, or creates new ones when no file
 * exists. It then seeds first-run data, detects a changed app version through PlayerPrefs, resets
 * some item placements and rebuilds the level-goal tables if they are empty. Gameplay code reports
 * progress through checkLevelUp, which grants rewards via comvertToContentsTypeAndAddItemData and
 * addItemData and raises gameManager events. saveObj is written on pause, every 25 seconds and on
 * explicit calls; the loaders build Resources paths from resoucePath using one shared
 * StringBuilder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using System;
using valsara.common;
using optimizeMachine;
using valsara.motionManager;
using valsara.soundManager;

/// <summary>
/// ゲーム用マネージャー
/// </summary>
public class dataManager : MonoBehaviour
{
    #region parameter
    /// <summary>
    /// パラメーターたちを読み込む
    /// </summary>
    public status_item itemState;
	public status_itemFor2 itemStateFor2;
    /// <summary>
    /// On a first run setUpdefaultSaveData reads charaState.param indices 0 to 9, so this table
    /// needs at least ten entries.
    /// </summary>
    public status_chara charaState;
    public chara_spriteData charaSprite;
    public defaultCharaPlaySprite defaultCharaPlaySprite;
	public status_food foodState;
	public osumousan_main mainStory;
    /// <summary>
    /// levelAryIndex stores indices into levelState.param, so the order of this list sets the level
    /// progression.
    /// </summary>
    public status_level levelState;
    #endregion

    #region savedata

    /// <summary>
    /// セーブデータ
    /// </summary>
    [HideInInspector]
    public saveData saveObj;

    /// <summary>
    /// ゲーム内ですぐに使う設定ファイル
    /// </summary>
    [HideInInspector]
    public systemData systemSaveObj;

    public bool isResetSaveData;

    #endregion

    #region instance

    /// <summary>
    /// PlayerPrefs key that stores the Application.version of the last launch; Awake compares
    /// against it.
    /// </summary>
    public static readonly string versionNamePrfx = "app_version"; //aplicationバージョンがあるかどうか
    /// <summary>
    /// Set in Awake by the first dataManager to wake; later copies destroy their own GameObject.
    /// </summary>
    public static dataManager instance { get; private set; }
    public bool isFirstAcessApp { get; private set; }
    public bool isNewVersion { get; private set; }

    /// <summary>
    /// loadPrefab, loadSprite and LoadCompleteObject all build paths with it and set Length to 0
    /// right after ToString, so the next path starts empty.
    /// </summary>
    private System.Text.StringBuilder sb = new System.Text.StringBuilder(); //loadAsync用

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }

        // load returns the stored object when a file exists, otherwise a new default one.
        saveObj = load<saveData>();
        systemSaveObj = load<systemData>();

        // A tableCount of 0 marks an unseeded save; setUpdefaultSaveData seeds it and returns true
        // only in that case.
        isFirstAcessApp = setUpdefaultSaveData();

        isNewVersion = false;
        // A missing key on a save that is not first-run counts as an update, as does a stored
        // version that differs from Application.version (stored "1.2", running "1.3" gives true).
        // A brand-new install with no key gives false.
        if ((!PlayerPrefs.HasKey(versionNamePrfx) && !isFirstAcessApp) ||
            (PlayerPrefs.HasKey(versionNamePrfx) && (PlayerPrefs.GetString(versionNamePrfx) != Application.version)))
        {
            isNewVersion = true;
        }
        // Written on every launch so the next launch compares against this version.
        PlayerPrefs.SetString(versionNamePrfx, Application.version);
        if (isNewVersion)
        {
            // Runs once per version change, after both save objects are loaded.
            updateManager.instance.update_firstFixed();
        }

        // Starts the periodic save loop.
        StartCoroutine(autoSave());
        #region DLCの置き場所バグ修正
        // For each item the player does not own (value false) whose situation is SET, the
        // situation becomes DISABLE if no entry in hasItemPos holds that item ID. Owned items and
        // items in any other situation are left alone. Each key in hasItem needs a matching
        // itemSituation entry, or the indexer throws.
        foreach (KeyValuePair<int, bool> h in instance.saveObj.hasItem)
        {
            if (h.Value || instance.saveObj.itemSituation[h.Key] != itemSituation.SET)
            {
                continue;
            }
            if (!instance.saveObj.hasItemPos.ContainsValue(h.Key))
            {
                instance.saveObj.itemSituation[h.Key] = itemSituation.DISABLE;
            }
        }
        #endregion

        #region levelを更新

        // The tables are rebuilt only when one of them is empty. If nowLevel already equals the
        // level of the last param entry, nothing is left to track and Awake ends here.
        if (saveObj.levelAryIndex.Count == 0 || saveObj.levelGoalCount.Count == 0)
        {
            if (saveObj.nowLevel == levelState.param[levelState.param.Count - 1].level)
            {
                return;
            }
            saveObj.levelAryIndex.Clear();
            saveObj.levelGoalCount.Clear();
            // Scans the entries after nowLevel in order. Each goal type keeps the index of its
            // last entry before the first complete entry, and the scan stops at that complete
            // entry. Example: nowLevel 2 with param[2]=level 3/table, param[3]=level 4/item,
            // param[4]=level 5/complete gives levelAryIndex {table:2, item:3, complete:4}.
            // levelGoalCount gets no complete key.
            for (int i = 0; i < levelState.param.Count; i++)
            {
                if (levelState.param[i].level <= saveObj.nowLevel) //超えるデータならねｗ
                {
                    continue;
                }
                if (levelState.param[i].goal == levelDataGoal.complete)
                {
                    saveObj.levelAryIndex[(int)levelDataGoal.complete] = i; //完成のみindexを入れておく
                    break;
                }
                // Table progress starts from the tables already owned; every other goal starts
                // from 0.
                saveObj.levelGoalCount[(int)levelState.param[i].goal] = (levelState.param[i].goal == levelDataGoal.table ? saveObj.tableCount : 0);
                saveObj.levelAryIndex[(int)levelState.param[i].goal] = i;
            }
        }
        #endregion
    }

    /// <summary>
    /// 初期データのセットアップ 新しいversionの時によく使う # 1.0以降のみ 1.0から上げる時は新規ファイルに変更
    /// </summary>
    public bool setUpdefaultSaveData()
    {
        if (saveObj.tableCount == 0) //とりあえずこの初期値を採用しています
        {
            isFirstAcessApp = true;
            // Setting tableCount to 1 makes every later launch skip this seeding.
            saveObj.tableCount = 1;
			saveObj.hasFood[0] = false;
			saveObj.foodSituation[0] = itemSituation.DISABLE;
			saveObj.hasItemFor2[0] = false;
			saveObj.itemSituationFor2[0] = itemSituation.DISABLE;
			saveObj.hasStory[0] = true;
            saveObj.buyFlyerCount = 3;

            // The starting chara is keyed by its sprite ID; addItemData later compares
            // hasChara.Count with charaState.param.Count.
            saveObj.hasChara[charaState.param[0].sprite] = true;
            // Seeds share flags for the first ten charas and the manga order 0 to 9, then shuffles
            // that order.
            for (int h = 0; h <= 9; h++)
            {
                saveObj.endShareChara[charaState.param[h].sprite] = false;
                saveObj.mangaIndex.Add(h);
            }
            utils.Shuffle(saveObj.mangaIndex);
            saveObj.setPositionCanDoCharaID.Add(charaState.param[0].sprite);
            return true;
        }
        return false;
    }

    /// <summary>
    /// データを削除する
    /// </summary>
    public void resetSaveData()
    {
        // Clears both stored files and reloads, so the in-memory objects become new defaults.
        // First-run seeding runs again only on the next Awake.
        saveMsgPack.clearData<saveData>();
        saveMsgPack.clearData<systemData>();
        saveObj = load<saveData>();
        systemSaveObj = load<systemData>();
    }

    #endregion

    #region prefabおよびsprite関係

    /// <summary>
    /// Maps a contentsType to its Resources subfolder. A type with no entry here, such as money,
    /// makes the loaders throw KeyNotFoundException.
    /// </summary>
    public readonly Dictionary<int, string> resoucePath = new Dictionary<int, string>()
    {
        {(int)contentsType.story, "story"},
        {(int)contentsType.chara, "chara"},
        {(int)contentsType.food, "food"},
        {(int)contentsType.item, "item"},
        {(int)contentsType.item2, "item2"},
        {(int)contentsType.level, "level"},
        {(int)contentsType.chikuwa, "chikuwa"},
        {(int)contentsType.omochi, "omochi"},
        {(int)contentsType.flyer, "flyer"},
        {(int)contentsType.other, "other"},
    };

    /// <summary>
    /// Ten share texts, the same count as the mangaIndex values seeded at first run.
    /// </summary>
    public readonly List<string> shareCharaTxt = new List<string>()
    {
        "ムチムチ\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#相撲 #すもう #イラスト #おすもうさん拾った",
        "おすもうさんのお寿司\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#相撲 #SUMO  #イラスト #おすもうさん拾った #寿司 #お寿司 #おすし",
        "満員電車\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#相撲 #おすもうさん拾った #漫画 #イラスト",
        "懐かしいあの絵本\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#相撲 #すもう #イラスト #おすもうさん拾った #チビクロサンボ #漫画",
        "ぬげなくなったお相撲さん\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#相撲 #SUMO",
        "ジラジラしたらバンバンするやつ\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#おすもうさん拾った #漫画 #イラスト#相撲 #稀勢の里 #横綱  #稀勢の里おめでとう",
        "#誰もお前を愛さない\nまわしの締め方\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/",
        "ファーストフードあるある\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#相撲 #おすもうさん拾った #漫画 #イラスト #ハンバーガー #あるある",
        "おもちのおしりは思ったよりかたかった\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#相撲 #おすもうさん拾った #漫画 #イラスト",
        "あのペコってなるやつ\n【おすもうさん拾ったDLはこちら】 http://game.example/dl/\n#名前なんだったっけ #相撲 #すもう #イラスト #おすもうさん拾った #おにぎり #漫画 #イラスト #懐かしい",
    };

    /// <summary>
    /// prefabを読み込む
    /// resourcesフォルダ固定ってなったから必ずフォルダにいれてait
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject loadPrefab(contentsType type, string name)
    {
        // The path is "<folder>/<name>"; for example chara and "01_01_01" give "chara/01_01_01". A
        // missing prefab is logged and returned as null.
        sb.Append(resoucePath[((int)type)]);
        sb.Append("/");
        sb.Append(name);
        GameObject res = Resources.Load<GameObject>(sb.ToString());
        sb.Length = 0;
        if (res == null)
        {
            Debug.LogError(name + "ってPrefabはないよ");
        }
        return res;
    }

    /// <summary>
    /// spriteを読み込む
    /// DLCでもつかう！！
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite loadSprite(contentsType type, string name)
    {
        // A few fixed names are served from sprites held by fieldSean.instance instead of
        // Resources. Any other chara name falls through to the Resources load; for example food
        // "food_01_1" returns levelPanelSprite[0].
        if (type == contentsType.chara)
        {
            switch (name)
            {
                case "01_01_01":
                    return fieldSean.instance.defaultCharaIdle;
                case "01_02_01":
                    return fieldSean.instance.defaultCharaWalk[0];
                case "01_02_02":
                    return fieldSean.instance.defaultCharaWalk[1];
                case "01_03_01"://続き始めた時は不要になるとしても不都合はない
                    return fieldSean.instance.defaultCharaEat[0];
                case "01_03_02":
                    return fieldSean.instance.defaultCharaEat[1];
            }
        }
        else if (type == contentsType.food && name == "food_01_1")
        {
            return fieldSean.instance.levelPanelSprite[0];
        }
        else if (type == contentsType.item && name == "allItem_01")
        {
            return fieldSean.instance.levelPanelSprite[2];
        }

        sb.Append(resoucePath[((int)type)]);
        sb.Append("/");
        sb.Append(name);
        Sprite res = Resources.Load<Sprite>(sb.ToString());
        sb.Length = 0;
        if (res == null)
        {
            Debug.LogError(name + "って画像はないよ");
        }
        return res;
    }

    /// <summary>
    /// 複数指定
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite[] loadSprites(contentsType type, string[] name)
    {
        // One loadSprite call per name in the same order; a name that cannot be found leaves a
        // null slot.
        Sprite[] sprites = new Sprite[name.Length];
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i] = loadSprite(type, name[i]);
        }
        return sprites;
    }


    /// <summary>
    /// 配列化
    /// </summary>
    /// <param name="type"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public Sprite[] loadSliceSprite(contentsType type, string name)
    {
        // LoadAll returns every sub-sprite of a sliced texture at that path. If nothing is found
        // it returns an empty array, which is logged.
        var res = Resources.LoadAll<Sprite>(resoucePath[((int)type)] + "/" + name);

        if (res.Length == 0)
        {
            Debug.LogError(name + "って画像はないよ");
        }
        return res;
    }

    public IEnumerator LoadCompleteObject()
    {
        // Started by addItemData once every chara is owned. It waits 5 s, shows the wrapper, then
        // polls the async load once per frame. The instance keeps its local transform under
        // completeObjWrap because worldPositionStays is false.
        yield return new WaitForSeconds(5f);
        completeObjWrap.SetActive(true);
        sb.Append(resoucePath[(int)contentsType.other]);
        sb.Append("/");
        sb.Append("completeObj");
        ResourceRequest resReq = Resources.LoadAsync(sb.ToString());
        sb.Length = 0;
        while (!resReq.isDone)
        {
            yield return null;
        }

        GameObject obj = Instantiate(resReq.asset) as GameObject;
        obj.transform.SetParent(completeObjWrap.transform, false);
    }


    /// <summary>
    /// 使わなくなったらアンロードしていく
    /// </summary>
    public void unloadSprite()
    {
        // Frees assets that nothing references any more, such as sprites that are no longer shown.
        Resources.UnloadUnusedAssets();
    }
    #endregion

    #region MessagePackに保存

    public GameObject completeObjWrap;
    /// <summary>
    /// Saves saveObj when the app is paused or sent to the background; systemSaveObj is written
    /// only by saveSystemData.
    /// </summary>
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            save();
        }
    }
    /// <summary>
    /// セーブしとく
    /// </summary>
    public void save()
    {
        saveMsgPack.save(saveObj);
    }
    public void saveSystemData()
    {
        saveMsgPack.save(systemSaveObj);
    }
    /// <summary>
    /// The save runs in full before the coroutine first yields; the coroutine form exists only so
    /// autoSave can start it.
    /// </summary>
    IEnumerator saveAsync()
    {
        saveMsgPack.save(saveObj);
        yield break;
    }

    /// <summary>
    /// Saves saveObj every 25 seconds for as long as the coroutine keeps running.
    /// </summary>
    IEnumerator autoSave()
    {
        var saveTime = new WaitForSeconds(25f);
        while (true)
        {
            yield return saveTime;
            StartCoroutine(saveAsync());
        }
    }
    /// <summary>
    /// セーブデータが読み込まれたらならば初期データしていれておく
    /// </summary>
    /// <returns></returns>
    private T load<T>() where T : new()
    {
        // The new() constraint supplies a default object when no file exists.
        return saveMsgPack.hasFile<T>() ? saveMsgPack.load<T>() : new T();
    }

    #endregion

    #region 条件を達成しているか

    /// <summary>
    /// Reports progress for one goal type. It returns at once if that type is not tracked or its
    /// target is already met. isAdd adds count to the stored value, while false overwrites it with
    /// count. Example: an item goal needs 5, the value is 3, and a call with (item, 2) reaches 5,
    /// so the entry's first release is granted and levelStateEvent fires.
    /// </summary>
    public void checkLevelUp(levelDataGoal type, int count, bool isAdd = true)
    {
		int convertType = (int)type;
		if (!saveObj.levelGoalCount.ContainsKey(convertType)){return;}
		int nextLevelIndex = saveObj.levelAryIndex[convertType];
		if (saveObj.levelGoalCount[convertType] >= levelState.param[nextLevelIndex].count) {
            return;
        }

		if ( isAdd){
			saveObj.levelGoalCount[convertType] += count;
		}else{
			saveObj.levelGoalCount[convertType] = count;
		}

		bool isUnlock = false;
		if (saveObj.levelGoalCount[convertType] >= levelState.param[nextLevelIndex].count) {
			comvertToContentsTypeAndAddItemData(levelState.param[nextLevelIndex].release[0], levelState.param[nextLevelIndex].release_count[0]);
			gameManager.instance.levelStateEvent.Invoke(levelState.param[nextLevelIndex].goal, nextLevelIndex);
			isUnlock = true;
		}
        if (!isUnlock){return;}

		// A level-up happens only when every tracked goal has reached its target. Flag order
		// follows dictionary key order, but only the all-true case matters.
		bool[] isFlags = new bool[saveObj.levelGoalCount.Count];
		int h = 0;	
		foreach (int lvCountKey in saveObj.levelGoalCount.Keys) {
			if (saveObj.levelGoalCount[lvCountKey] >= levelState.param[saveObj.levelAryIndex[lvCountKey]].count) {
				isFlags[h] = true;
			}
			h++;
		}

		for (int i = 0; i < isFlags.Length; i++) {//次levelupでないなら早期リターン
			if (!isFlags[i]) {
				return;
			}
		}

		// The level granted is the complete entry stored in levelAryIndex, so that key must exist
		// here. If it is the last param entry, the state becomes completeLevel.
		int nextLevelConvert = saveObj.levelAryIndex[(int)levelDataGoal.complete];
		bool doComplete = nextLevelConvert == levelState.param.Count - 1;
        levelUpState state = doComplete ? levelUpState.completeLevel : levelUpState.standardLevelUp;
        saveObj.nowLevel = levelState.param[nextLevelConvert].level;
        // release and release_count are parallel arrays; each slot that is not empty is granted
        // with its matching count.
        for (int i = 0; i < instance.levelState.param[nextLevelConvert].release.Length; i++)
        {
            if (instance.levelState.param[nextLevelConvert].release[i] == levelDataGoal.empty)
            {
                continue;
            }
            comvertToContentsTypeAndAddItemData(instance.levelState.param[nextLevelConvert].release[i], instance.levelState.param[nextLevelConvert].release_count[i]);
        }
		gameManager.instance.levelUpEvent.Invoke(state, nextLevelConvert);
		valsara.common.Analytics.levelUp(instance.levelState.param[nextLevelConvert].level);
		// Reaching param index 3 ends the tutorial.
		if (nextLevelConvert == 3) {//「みかんはがつたら」 焼きまだだぞこら」が解禁されたならば、おすもうさんを捕まえよう（知らない人は多そうだけどチュートリアルだし仕方がない）が始まる
			gameManager.instance.tutorial(tutorialType.endTutorial);
		}
        // The tables are cleared, and unless the final level was reached they are rebuilt from the
        // entries after the new level, as in Awake. This time starting counts reflect what the
        // player already has.
        saveObj.levelGoalCount.Clear();
        saveObj.levelAryIndex.Clear();
        if (doComplete){return;}

		for (int i = nextLevelConvert + 1; i < levelState.param.Count; i++){
			if (levelState.param[i].goal == levelDataGoal.complete)	{saveObj.levelAryIndex[(int)levelDataGoal.complete] = i; break;}	//最後だった場合はここで終わり
			int localHasGetCount = 0;
			switch (levelState.param[i].goal){
				case levelDataGoal.table:{
					localHasGetCount = saveObj.tableCount;
					break;
				}
				case levelDataGoal.reaChara:{
					// The minus one leaves the starting chara seeded at first run out of the
					// count.
					localHasGetCount = saveObj.hasChara.Count - 1;
					break;
				}
				case levelDataGoal.room:{
					// Counts room-type item2 entries in order up to and including the current
					// room. Example: rooms at j=1, 4 and 6, with the current room at j=4, give 2.
					// With no room set the count stays 0. Both break paths show a hint after 4 s.
					for (int j = 0; j < itemStateFor2.param.Count; j++){
						if (String.IsNullOrEmpty(saveObj.roomSpriteName)) {
							StartCoroutine(fieldSean.instance.delay(4f,()=>commentManager.instance.setAndShowTxt("[ヒント]次の目標に部屋があるから先に購入するといいよー",0)));
							break;
						}
						if (itemStateFor2.param[j].type != (int)itemType.room){continue;}
						localHasGetCount++;
						if (itemStateFor2.param[j].spriteImg == saveObj.roomSpriteName) {
							StartCoroutine(fieldSean.instance.delay(4f,()=>commentManager.instance.setAndShowTxt("[ヒント]次の目標に部屋があるから先に購入するといいよー",0)));
							break;
						}
					}
					break;
				}
			}
			saveObj.levelGoalCount[(int)levelState.param[i].goal] = localHasGetCount;
			saveObj.levelAryIndex[(int)levelState.param[i].goal] = i;
		}
	}

	/// <summary>
	/// Maps a level goal to a content type; table, field and room all map to item2. Any other goal
	/// is logged and grants nothing. The bool from addItemData is not used.
	/// </summary>
	public void comvertToContentsTypeAndAddItemData(levelDataGoal type, int contentID)
	{
		contentsType newType = contentsType.empty;
		switch (type)
		{
			case levelDataGoal.item:
				newType = contentsType.item;
				break;
			case levelDataGoal.food:
				newType = contentsType.food;
				break;
			case levelDataGoal.table:
			case levelDataGoal.field:
			case levelDataGoal.room:
				newType = contentsType.item2;
				break;
			case levelDataGoal.story:
				newType = contentsType.story;
				break;
			case levelDataGoal.money:
				newType = contentsType.money;
				break;
			default:
				Debug.LogError("このcontentsTypeがなくてセーブできないよ");
				break;
		}
		if (newType != contentsType.empty)
		{
			addItemData(newType, contentID);
		}
	}

    /// <summary>
    /// はじめて手に入れた時はtrueを返して、手に入れた時にイベントを送る
    /// </summary>
    /// <param name="newType"></param>
    /// <param name="contentID"></param>
    /// <returns></returns>
    public bool addItemData(contentsType newType, int contentID)
    {
		string analyticKey = string.Empty;
		string analyticValue = string.Empty;
        bool isAdd = false;


        // Each branch adds content only when its ID is absent, so a repeat ID returns false and
        // fires nothing. Items, food and item2 also become SALE. contentID is used as an index
        // into the matching param list for analytics, so it must be in range.
        switch (newType)
        {
            case contentsType.chara:
                if (!saveObj.hasChara.ContainsKey(contentID))
                {
                    saveObj.hasChara[contentID] = true;
                    isAdd = true;
					// When every chara in charaState.param is owned, the completion object is
					// loaded.
					if (saveObj.hasChara.Count == charaState.param.Count) {StartCoroutine(LoadCompleteObject());}
					analyticKey = levelDataGoal.chara.ToString();
					analyticValue = instance.charaState.param[contentID].sprite.ToString();
				}
                break;
            case contentsType.item:
                if (!saveObj.hasItem.ContainsKey(contentID))
                {
                    saveObj.hasItem[contentID] = true;
                    saveObj.itemSituation[contentID] = itemSituation.SALE;
                    isAdd = true;
					analyticKey = levelDataGoal.item.ToString();
					analyticValue = instance.itemState.param[contentID].sprite.ToString();
				}
                break;
            case contentsType.item2:
                if (!saveObj.hasItemFor2.ContainsKey(contentID))
                {
                    saveObj.hasItemFor2[contentID] = true;
                    saveObj.itemSituationFor2[contentID] = itemSituation.SALE;
                    isAdd = true;
					int item2Type = instance.itemStateFor2.param[contentID].type;
					if (item2Type == (int)itemType.onir) {
						analyticKey = levelDataGoal.table.ToString();
					}else if (item2Type == (int)itemType.room) {
						analyticKey = levelDataGoal.room.ToString();
					}else if (item2Type == (int)itemType.field) {
						analyticKey = levelDataGoal.field.ToString();
					}
					analyticValue = instance.itemStateFor2.param[contentID].sprite.ToString();
				}
                break;
            case contentsType.food:
                if (!saveObj.hasFood.ContainsKey(contentID))
                {
                    saveObj.hasFood[contentID] = true;
                    saveObj.foodSituation[contentID] = itemSituation.SALE;
                    isAdd = true;
					analyticKey = levelDataGoal.food.ToString();
					analyticValue = instance.foodState.param[contentID].sprite.ToString();
				}
                break;
            case contentsType.story:
                if (!saveObj.hasStory.ContainsKey(contentID))
                {
                    saveObj.hasStory[contentID] = true;
                    isAdd = true;
					analyticKey = levelDataGoal.story.ToString();
					// The story analytics value is 1-based.
					analyticValue = (contentID + 1).ToString();
				}
				// This check runs even when the story was already owned.
				if (contentID == gameManager.instance.sharaServiceSecondStoryID  && instance.saveObj.showSecondStoryBtn)
				{
					gameManager.instance.uCanWatchSecondStoryBtn_neverShow();
				}
				break;
			case contentsType.money://トラックで山越えしたときの対策
				// Money adds contentID as an amount and returns true on every call.
				gameManager.instance.addAndShowMoney(contentID, false);
				isAdd = true;
				break;
            default:
                newType = contentsType.empty;
                Debug.LogError("このcontentsTypeがなくてセーブできないよ");
                break;
        }

        // newEvent fires only for newly added content that is not money.
        if (newType != contentsType.empty && newType != contentsType.money)//お金も別なんだねごめんね(*´∀`*)
        {
            if (isAdd)
            {
                gameManager.instance.newEvent.Invoke(newType, contentID, isAdd);
            }
        }
		// An item2 whose type is not onir, room or field leaves the key empty, so no analytics
		// event is sent.
		if (isAdd && analyticKey != string.Empty) {//解放されてるなら篩分けても良いよね。
			valsara.common.Analytics.unlockItem(analyticKey, analyticValue);
		}
        return isAdd;
    }
    #endregion

	/// <summary>
	/// ショップ背景の云々
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public bool isHasKeyBuyFlyer(string id)
	{
		// Linear search for an exact match in tsd.
		for (int i = 0; i < saveObj.tsd.Count; i++){
			if (saveObj.tsd[i] == id){return true;}
		}
		return false;
	}
	public void addKeyBuyFlyer(string id)
	{
		// The save runs before the append, so a new id reaches disk only on a later save. A null
		// id is ignored.
		save();
		if(id==null) {return;}
		saveObj.tsd.Add(id);
	}
 }

/// <summary>
/// セーブデータ
/// Publicで全部作って宣言場所だけ分けました。
/// </summary>
[Serializable]
public class saveData
{
    public int totalCharaCount;
    public int money;
    public int nowLevel;//1から
    /// <summary>
    /// 0 marks a save that setUpdefaultSaveData has not seeded yet.
    /// </summary>
    public int tableCount;
	public int beforeHasFoodCount; //前回ゲームした時の食べ物を集めている数
    public string roomSpriteName;
	public int moveAndZoom;//動かす距離とズーム回数が動くようになる
	public int roomAddFlyerTime;//部屋をかったときのチラシが１日何度もらえるか
	public int buyFlyerCount;//チラシを過去に何度買ったか
	public bool finishFirstStory;//最初のストーリーを見終わったかどうか
	public int noGohan;//ごはんなしのフラグ
	public bool setCushionAfterHasChara;//座布団をもった状態でキャラを買ったかどうか
	public bool endSocialShare;//Twitterやインスタをやらせたかどうか
	public bool endReview;//Review出現してたらtrue
	public bool showSecondStoryBtn;
	public bool showSecondStory;
	public bool shareSpecialBtn;//祝をタイムライン
	public bool shareSpecial;
	public bool hyoukaSpecialBtn;//評価で祝だして良い場合(デバッグ報酬以外だと50以上)に入る
	public bool hyoukaSpecial;//画像が出現する場合
	public bool showFlyerBtn;//広告のボタン
	public int presentTime;
	public int test;
	public int algorithmCoreCount;

    /// <summary>
    /// アイテムを持っているかどうか
    /// しろくまは0
    /// </summary>
    public Dictionary<int, bool> hasChara = new Dictionary<int, bool>();
    /// <summary>
    /// Keyed by chara sprite ID, like hasChara.
    /// </summary>
    public Dictionary<int, bool> endShareChara = new Dictionary<int, bool>();

    /// <summary>
    /// Holds the values 0 to 9 in a shuffled order set at first run.
    /// </summary>
    public List<int> mangaIndex = new List<int>();

    public Dictionary<int, int> hasCharaField = new Dictionary<int, int>();//坐標が登録されているかどうか
    public List<int> setPositionCanDoCharaID = new List<int>();


    public Dictionary<int, bool> hasItem = new Dictionary<int, bool>();//アイテム1
    /// <summary>
    /// Awake resets SET to DISABLE for unowned items that have no position in hasItemPos.
    /// </summary>
    public Dictionary<int, itemSituation> itemSituation = new Dictionary<int, itemSituation>();//アイテム1のの出現場所
    public Dictionary<int, bool> hasItemFor2 = new Dictionary<int, bool>();//アイテム2（テーブル、床、背景）
    public Dictionary<int, itemSituation> itemSituationFor2 = new Dictionary<int, itemSituation>();//アイテムのの出現場所
    public Dictionary<int, bool> hasFood = new Dictionary<int, bool>();//え食べ物の設置状況
    public Dictionary<int, itemSituation> foodSituation = new Dictionary<int, itemSituation>();//食べ物の

    public Dictionary<int, bool> hasStory = new Dictionary<int, bool>();
    /// <summary>
    /// The values are item IDs; Awake checks them with ContainsValue.
    /// </summary>
    public Dictionary<int, int> hasItemPos = new Dictionary<int, int>();//保存しておく
    public Dictionary<int, int> beforeHasPosCount = new Dictionary<int, int>();//tableなら机の数、itemならitemのposを入れる
    /// <summary>
    /// Has no key for the complete goal; checkLevelUp uses the keys present as the set of goals
    /// that must all be met.
    /// </summary>
    public Dictionary<int, int> levelGoalCount = new Dictionary<int, int>();//現在のlevelUpの条件に達している数 key：　levelUpGoalの番号
    /// <summary>
    /// The values are indices into levelState.param; the complete key points at the entry whose
    /// level is granted next.
    /// </summary>
    public Dictionary<int, int> levelAryIndex = new Dictionary<int, int>();//levelUpの条件そのもの　配列ind　key：　levelUpGoalの番号 + level

    public int showLevelUpStory = -1; //レベルアップのみ表示。
    /// <summary>
    /// IDs recorded by addKeyBuyFlyer and looked up by isHasKeyBuyFlyer.
    /// </summary>
    public List<string> tsd = new List<string>();
    public int openCloseApp = 1;
	public bool hasTutorial = true;



}
[Serializable]
public class systemData
{
    /// <summary>
    /// Written only through saveSystemData, not by autoSave or on pause.
    /// </summary>
    public int freeFlayerTime;
    public int freeAddCharaTime;
    public int buyAddCharaTime;
    public string closeAppTime = string.Empty;
    public bool isSaveSuccess = true;
}
/// <summary>
/// イベント系
/// </summary>
[Serializable]
public class NewEvent : UnityEvent<contentsType, int, bool> { }
/// <summary>
/// Invoked by checkLevelUp with the level-up state and the levelState.param index reached.
/// </summary>
[Serializable]
public class LevelUpEvent : UnityEvent<levelUpState, int> { }
/// <summary>
/// Invoked with the goal type and param index when a single goal's target is reached.
/// </summary>
[Serializable]
public class LevelStateEvent : UnityEvent<levelDataGoal, int> { }
[Serializable]
public class StopTimeEvent : UnityEvent<bool> { }
[Serializable]
public class TutorialEvent : UnityEvent<tutorialType, int> { }
