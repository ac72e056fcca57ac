/*
 * Character collection panel. Awake links each icon slot to its character's sprite id and idle
 * sprite and subscribes to the shared newEvent. OnEnable shows the owned count and reveals owned
 * icons, adding a new badge where hasChara is true. newEvent with isShow true adds a badge and
 * reveals an icon; with false it clears the flag and destroys children tagged "new". Clicking an
 * icon fills and opens the popup, then raises the false event if the icon is still flagged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//キャラパネル用のクラス

public class charaPanel : menuPanel {

    [SerializeField]
    protected createCharaPopUp popUp;

    //Iconプレハブ
    public menuPanelIcons[] charaPrefab;

    //取得したキャラの数を表示するテキスト
    public Text getCharaCount;
    public Text totalCharaCount;

    public override void Awake()
    {
		
		base.Awake();
		
		// The total is the number of icon slots, not the number of data rows.
		this.totalCharaCount.text = charaPrefab.Length.ToString();
		
		for (int i = 0; i < charaPrefab.Length; i++)
		{

			// Slots past the charaState.param rows get no id, sprite or click listener.
			if(i < dataManager.instance.charaState.param.Count){
				
				charaPrefab[i].myID = dataManager.instance.charaState.param[i].sprite;
				
				charaPrefab[i].ItemSprite.sprite = 
					dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[i].sprite].idleImgName);
				
				charaPrefab[i].tapIcon.AddListener(this.clickIcon);
							
			}
			
		}

		//ミニオブジェクトクリックした時に押させるEvent
		gameManager.instance.newEvent.AddListener(this.newIconEvent);
		
    }

	void OnEnable () {
		
		//活性化して自分のIDを知らせる
		this.getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();
		// hasChara keys are used directly as slot indices into charaPrefab.
		foreach (int item in dataManager.instance.saveObj.hasChara.Keys)
		{
			
			//もうアクティブになってるのがあったらOnEnableをやめてループを抜ける
			if(charaPrefab[item].item.activeInHierarchy) return;
			
			charaPrefab[item].item.SetActive(true);
			charaPrefab[item].btn.interactable = true;
			
			if (dataManager.instance.saveObj.hasChara[item])
			{
				
				GameObject instance = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
				instance.transform.SetParent(charaPrefab[item].gameObject.transform, false);
				
			}
		}
		
		//メモリ開放
		System.GC.Collect(); 
		dataManager.instance.unloadSprite();
		
	}

    private void newIconEvent (contentsType type, int id, bool isShow)
    {

		//キャラ以外弾く
		if(type != contentsType.chara) return;

        if (isShow)
        {
            GameObject instance = Instantiate(fieldSean.instance.newIconPanel, fieldSean.instance.newIconPanel.transform.position, Quaternion.identity);
			instance.transform.SetParent(charaPrefab[id].gameObject.transform, false);
		
			charaPrefab[id].item.SetActive(true);
			charaPrefab[id].btn.interactable = true;
		
			this.getCharaCount.text = dataManager.instance.saveObj.hasChara.Count.ToString();
		} else {

			dataManager.instance.saveObj.hasChara[id] = false;
			foreach (Transform obj in charaPrefab[id].gameObject.transform)
			{

				if(obj.tag == "new")
				{

					Destroy(obj.gameObject);

				}
			}
		}

    }

	//アイコンクリックした時に行う事、IDをポップアップに送る
	private void clickIcon (menuPanelIcons icon) {
		
		// The popup receives the icon's myID, which Awake set to the character's sprite id.
		this.popUp.createContents(icon.myID);
		this.popUp.showContents();

		//new削除
		if(dataManager.instance.saveObj.hasChara[icon.myID]){
			
			gameManager.instance.newEvent.Invoke (contentsType.chara, icon.myID, false);
		}
		

	}

}
