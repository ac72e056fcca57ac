/*
 * Runs one eating spot in the queue. comChara takes the character waiting at beforeObj once food
 * is present, the spot is free and that character has arrived, then walks it in; when the same
 * character enters the trigger it starts eating. After the eat time, or at once after
 * nextMoveChara, it is handed to nextPos, coins worth food.Money drop into coinBox, and the spot
 * is reset. stopTime pauses and resumes the eating coroutine.
 */
using UnityEngine;
using System.Collections;

public class field_eat : fieldPos {

	[SerializeField]
	public waitingPos beforeObj;
	public field_food food;

	[SerializeField]
	private string changeLayer;
	[SerializeField]
	private field_itemManager nextPos;
	[SerializeField]
	private field_coinBox coinBox;


	Vector3 addNextPos = new Vector3(0.3f,1f,0f);
	[SerializeField]
	private GameObject beforeTransitPos;
	public bool isNextGoTransit_before;

	[SerializeField]
	private GameObject[] goItemTransitPos; //ごはんに向かう際に通過するポジション
	public bool isNextGoTransit; //商品配置場所に向かう際通路ポジションをかますかどうか
	[SerializeField]
	private GameObject[] finishTransitPos; //商品配置場所で消える際に通る通過ポジション

	//[餌を食べている際の待機時間等]
	WaitForSeconds waitTime = new WaitForSeconds(1);
	IEnumerator eatCorutine;
	private bool justGoNext;
	private bool hasFood = true;



	public override void Awake(){
		base.Awake();

		//普通のアイテムだった時に商品の最終的な放り出した場所はこのオブジェクトを指定
		if(finishTransitPos[0] == null){
			finishTransitPos[0] = this.gameObject;
		}

		gameManager.instance.stopTimeEvent.AddListener(stopTime);
	}


	/// <summary>
	/// キャラを移動し始める
	/// </summary>
	/// <param name="_chara">Chara.</param>
	/// <param name="pos">Position.</param>
	public override void startMoveChara(GameObject _chara, Vector2 pos){

		if(_chara == null){ return; }
		chara charaScript = _chara.GetComponent<chara>();

		charaScript.changeSprite(changeLayer);

		//前のアイテムが「ごはんを食べている」時かつ、前のアイテムが中継地点を持っている場合、
		//移動先を通過地点を指定し、この食器台位置を追加指定する
		if(isNextGoTransit_before){
			base.startMoveChara(_chara,pos);
			charaScript.addNextPosition(this.transform.position+addNextPos);
			charaScript.addNextPosition(transform.position);
		}else {
			base.startMoveChara(_chara,this.transform.position);
		}
	}


	/// <summary>
	/// 食べる場所に来た場合に一定時間経つと、
	/// 引数で受け取ったgameobjectを次に移動させる
	/// </summary>
	/// <param name="collider">Collider.</param>
	protected override void OnTriggerEnter2D(Collider2D collider){
		base.OnTriggerEnter2D(collider); //ステート化処理

		// Only the character assigned by comChara starts eating; others passing through the
		// trigger are ignored.
		if(collider.tag == "chara" && collider.gameObject.GetComponent<chara>().checkMyID == charaID){

			//食べるアニメーション
			chara charaScript = this.chara.GetComponent<chara>();
			charaScript.startAnime(charaMoveState.eat);

			StartCoroutine(eatCorutine = loop(charaScript));
		}

	}

	IEnumerator loop(chara script){
		// Counts down in one second waits and leaves only after a wait finds zero, so EatTime 3
		// gives four waits, about 4 seconds; justGoNext skips the waits.
		float waitSecons = fieldSean.instance.EatTime;
		while(true){
			if(!justGoNext){
				yield return waitTime;
				if(waitSecons > 0){
					waitSecons--;
					continue;
				}
			}
			if(this.chara != null){
				GameObject[] goItemTransit = isNextGoTransit && goItemTransitPos.Length > 0? goItemTransitPos : null;
				nextPos.setCharaAndMoveToPosition(this.chara, charaID, orderLayer, goItemTransit, finishTransitPos);
				coinBox.setAndShowCoins(food.Money, food.myposition);
				fieldSean.instance.charaDecrement(script.CharaID);
			}

			init();

			// When the last portion went with this character, showEmptyFood(false) is called once
			// and the flag is rearmed.
			if(!hasFood){
				hasFood = true;
				food.showEmptyFood(false);
			}
			justGoNext = false;
			eatCorutine = null;
			yield break;
		}
	}
	public void nextMoveChara(){
		if(this.chara != null){
			justGoNext = true; //次のキャラが来たらすぐにキャラを移動させる
		}
	}
	/// <summary>
	/// 食器台にいるキャラのIDを返す
	/// </summary>
	/// <returns>The chara I.</returns>
	public int getHasCharaID(){
		if(this.chara == null){ return -1; }
		chara charaScript = this.chara.GetComponent<chara>();
		return charaScript.CharaID;
	}


	/// <summary>
	/// 前の待機位置にいるキャラを受け取り、
	/// この食器台に移動開始させる
	/// </summary>
	public bool comChara(){
		//食器台にごはんがないか、キャラがすでにいるか、前の食器台からきてるキャラがまだ来てない時は何もしない
		if(!food.hasFood){ return false; }
		if(this.chara != null){ return false;}
		if(!beforeObj.isMoveFinish){ return false; }

		if(beforeObj != null && beforeObj.chara != null){
			
			// The portion is eaten when the character is claimed, not on arrival; hasFood keeps
			// the result until the character leaves.
			hasFood = food.eat(); //食器台のほうの餌を食べる

			this.chara = beforeObj.chara; //charaを格納
			charaID = beforeObj.charaID;
			beforeObj.init(); //キャラを空にする

			startMoveChara(this.chara,beforeTransitPos.transform.position);
			return true;
		}
		return false;
	}

	//キャラを削除してコイン処理
	public void destroyCharaAndEatFood(bool ifNobodyDestroyFood, bool showEmpty){

		// With a character present it is removed and paid for at once; with none,
		// ifNobodyDestroyFood still pays and consumes a portion; showEmpty decides whether an
		// empty result calls showEmptyFood(false).
		if(this.chara != null){
			if(eatCorutine != null) StopCoroutine(eatCorutine);
			chara charaScript = this.chara.GetComponent<chara>();

			//キャラを破棄
			charaScript.destroyChara();

			coinBox.setAndShowCoins(food.Money,food.myposition); //コインを表示
			fieldSean.instance.charaDecrement(charaScript.CharaID);

			init();

			hasFood = food.eat();
			if(!hasFood && showEmpty){
				hasFood = true;
				food.showEmptyFood(false);
			}

			justGoNext = false;
			eatCorutine = null;
		}else if(ifNobodyDestroyFood){ //もし空いて欲しいのにキャラがいない場合で尚且つ餌を終わらせたいなら
			coinBox.setAndShowCoins(food.Money,food.myposition);

			init();

			hasFood = food.eat();
			if(!hasFood && showEmpty){
				hasFood = true;
				food.showEmptyFood(false);
			}
		}

	}
	public void addCoinBox(int count){
		// Pays count portions in one call, e.g. count 3 with Money 50 drops 150 worth of coins.
		coinBox.setAndShowCoins(food.Money*count,food.myposition); //コインを表示
	}


	/// <summary>
	/// タイムストップ
	/// </summary>
	/// <param name="isStop">If set to <c>true</c> is stop.</param>
	private void stopTime(bool isStop){
		if(eatCorutine == null){ return;}
		if(isStop){
			// eatCorutine is kept as an IEnumerator, so StartCoroutine on it resumes the same
			// countdown where it stopped instead of restarting it.
			StopCoroutine(eatCorutine);
		}else {
			StartCoroutine(eatCorutine);
		}
	}

}
