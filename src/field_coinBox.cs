/*
 * Collects payment for finished meals. setAndShowCoins adds the price to totalPrice and to the
 * saved money at once and spawns pooled coin sprites for it. Tapping the box queues totalPrice in
 * showPrice and sends every active child coin toward scorePos. After a delay it plays the effect
 * and calls addAndShowMoney with the oldest queued amount, so repeated taps are reported in order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class field_coinBox : MonoBehaviour ,IPointerClickHandler{
	public GameObject coin;
	[SerializeField]
	private Pool coinPool;
	public Sprite[] coinSprite;
	[SerializeField]
	private field_coinEffect EffectObj;

	public Vector2 scorePos; //コインの最終目標坐標

	//上から 500,100,50,10
	int[] coins = new int[]{500,100,50,10};
	int totalPrice = 0;
	List<int> showPrice = new List<int>();
	int[] coinCount = new int[4];

	private Vector3 randomPosCurrent = Vector3.zero;
	private Vector3 objectToRectPositionCurrent = Vector3.zero;


	void Awake(){
		coinPool.setObjectPool(coin,this.gameObject);
	}

	public void OnPointerClick(PointerEventData eventData){

		if(totalPrice <= 0){
			return;
		}

		showPrice.Add(totalPrice);
		totalPrice = 0;

		//boxにあるコインを移動させる
		foreach(Transform child in this.transform){
			if(child.gameObject.tag != "coin"){ continue;}
			if(!child.gameObject.activeInHierarchy){ continue; }
			child.gameObject.GetComponent<field_coin>().moveToPos(this.scorePos);
		}


		Vector3 scorePos = objectToRectPosition(this.scorePos); //移動距離を算出するため、まず変換したものを計算
		float distance = Vector2.Distance(transform.position,scorePos);

		// The delay grows with distance at 0.03 s per unit, e.g. 10 units gives 0.3 s, close to
		// the coins' travel time at 35 units per second.
		StartCoroutine(getCoinAnime(distance*0.03f));

		soundManager.instance.PlaySe("throw",soundManger_clipState.SE_PRELOAD);
	}
		

	/// <summary>
	/// コインが最終地点に到達した少し後に加算アニメーションを入れるコルーチン
	/// </summary>
	/// <returns>The coin anime.</returns>
	private IEnumerator getCoinAnime(float delay){
		yield return new WaitForSeconds(delay);
		if(showPrice.Count == 0){ yield return null; }
		showAndAddScoreMoney(showPrice[0]);
		showPrice.RemoveAt(0);
	}


	/// <summary>
	///スコアに加算したあと、加算する演出を出す
	/// </summary>
	/// <param name="price">Price.</param>
	public void showAndAddScoreMoney(int price){

		EffectObj.StartAnime();

		gameManager.instance.addAndShowMoney(price,true);

	}

	/// <summary>
	/// 対象のキャラ（fieldPosClass.cs）を持つ場合に呼ぶ
	/// 対象キャラのoidに渡している値と、価格を引数にする
	/// 引数は餌の価格にしているが、コインの数は0で返ってくることもある
	/// </summary>
	/// <param name="price">Price.</param>
	/// <param name="myPos">My position.</param>
	public void setAndShowCoins(int price, int myPos = 1){
		int[] coin = combertPriceToCoin(price);

		totalPrice += price;
		dataManager.instance.saveObj.money += price;

		for(int i = 0; i < coin.Length; i++){
			if(coin[i] == 0){
				continue;
			}
			// Spawns one pooled coin per unit of each denomination, at a random spot in the box
			// area.
			for(int j = 0; j < coin[i]; j++){
				GameObject g = coinPool.GetInstance();

				g.transform.position = randomPos(myPos);
				g.GetComponent<SpriteRenderer>().sprite = coinSprite[i];
			}
		}

		soundManager.instance.PlaySe("drop_down_money",soundManger_clipState.SE_PRELOAD);
	}
	//餌の値段をコインに変換する処理
	public int[] combertPriceToCoin(int price){
		for(int i = 0; i < coinCount.Length; i++){
			coinCount[i] = 0;
		}

		int index = 0;
		while(price > 0){
			if(price - coins[index] >= 0){
				price -= coins[index];
				coinCount[index]++;
			}else {
				index++;
			}
		}
		return coinCount;
	}

	//オブジェクトの出現する場所をランダムで指定（適度に余白を作る）
	private Vector3 randomPos(int myPos){
		randomPosCurrent.x = Random.Range(5.74f,8.6f); //余白作り
		randomPosCurrent.y = Random.Range(-4.58f,-4.7f);
		return randomPosCurrent;
	}


	//ビューポート座標をワールド座標に変換する
	public Vector3 objectToRectPosition(Vector3 WorldObject){
		objectToRectPositionCurrent = Camera.main.ViewportToWorldPoint(WorldObject);
		objectToRectPositionCurrent.z = 0;
		return objectToRectPositionCurrent;
	}

}
