/*
 * Drives one visiting character. A per-frame step from gameManager's update event walks it toward
 * targetPos and then through targetPosPool, while coroutines add random wandering and off-screen
 * removal. Scripted moves make the body a kinematic trigger that passes through others, and
 * autoMove restores a dynamic body that can bump and pause. destroyChara only deactivates the
 * object, and init resets collider, body and sorting layer, so the object can be reassigned with
 * setCharaID and shown again by startMove.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// charaクラスです
/// </summary>
public class chara : paraparaAnime {

	//[キャラID]
	[SerializeField]
	private int charaID;
	public int Money{ get{ return dataManager.instance.charaState.param[charaID].money; } }
	public int CharaID{ get{ return charaID;} }
	public bool isFocus{get;private set;}

	//[キャラのコライダー]
	[SerializeField]
	protected BoxCollider2D col;

	//[キャラのRigidbody]
	[SerializeField]
	protected Rigidbody2D rigid;

	//[追加して向かわせる位置プール]
	private List<Vector2> targetPosPool = new List<Vector2>();
	public List<Vector2> TargetPosPool{ get{ return targetPosPool; } }

	//[キャラ固有ID]
	private string myID = string.Empty;
	public string MyID {
		// Reading MyID marks the character as focused, which blocks the collision pause and the
		// delayed autoMove restart; checkMyID reads the id without that side effect.
		get{ isFocus = true; return myID; }
		set{ myID = value;}
	}
	public string checkMyID{ get{ return myID;} }

	//[キャラを動かすパラ]
	private Vector3 movePos = Vector3.zero;
	private Vector2 targetPos = new Vector2();

	//[止まってアニメーションする待機時間]
	private float[] autoLoopStopTime = new float[]{ 1, 1.5f, 2, 2.5f, 3, 4};

	//[破棄を開始したかどうか]
	public bool startDestroy{ get; private set;}

	//[自動で動いている最中かどうか]
	private bool waitingAnime;

	//[コルーチン]
	private Coroutine autoMoveCoroutine;
	private Coroutine outOfScreenDestroyCharaCoroutine;


	private void Awake(){
		// Instance ids differ between live objects, so this string tells characters apart even
		// when they share a charaID.
		myID = this.gameObject.GetInstanceID().ToString();
		init();
	}

	private void OnEnable() {
		gameManager.instance.myUpdate.AddListener(myUpdate);
	}
	private void OnDisable() {
		gameManager.instance.myUpdate.RemoveListener(myUpdate);
	}
	
	private void init(){
		isFocus = false;
		waitingAnime = false;
		col.isTrigger = false;
		rigid.bodyType = RigidbodyType2D.Dynamic;
		render.sortingLayerName = "under";
		startDestroy = false;
	}

	/// <summary>
	/// キャラの更新
	/// </summary>
	private void myUpdate(){
		if(gameManager.instance.isStopTime){ return;}

		// Vector2.zero marks "no target", so a target exactly at the origin is treated as none and
		// the character stands still.
		if(targetPos != Vector2.zero){
			if(targetPosPool.Count > 0){
				float distance = Vector2.Distance(transform.position,targetPos);
				// Coming within 0.15 units advances to the next waypoint only while more are
				// queued; the final target stays set until stopMove clears it.
				if(distance < 0.15f){
					targetPos = targetPosPool[0];
					targetPosPool.RemoveAt(0);
				}
			}
			//キャラが動く位置を算出
			float angle = Mathf.Atan2(targetPos.y - transform.position.y,targetPos.x-transform.position.x);
			movePos = transform.position;
			// Moves 1.2 units per second along the straight angle to the target; z follows y (y =
			// -3 gives z = -0.06) so depth tracks height on screen.
			movePos.x += 1.2f*Time.deltaTime*Mathf.Cos(angle);
			movePos.y += 1.2f*Time.deltaTime*Mathf.Sin(angle);
			movePos.z = transform.position.y*0.02f;
			transform.position = movePos;
		}
	}

	/// <summary>
	/// 移動開始
	/// </summary>
	/// <param name="pos">The position.</param>
	public void startMove(Vector2 pos) {

		this.gameObject.SetActive(true);
		stopAutoMove(); //自動の動きを一時的に止める

		// A kinematic trigger follows the scripted path without pushing or being pushed by other
		// bodies.
		col.isTrigger = true;
		rigid.bodyType = RigidbodyType2D.Kinematic;

		//目標位置を指定
		targetPos = pos;

		startAnime(charaMoveState.walk);
	}

	/// <summary>
	/// 移動停止
	/// </summary>
	public void stopMove() {

		stopAnime();

		col.isTrigger = false;

		//目標位置をクリア
		targetPos = Vector2.zero;
	}

	/// <summary>
	/// 追加する向かう位置を指定
	/// </summary>
	/// <param name="pos">The position.</param>
	public void addNextPosition(Vector2 pos){
		targetPosPool.Add(pos);
	}


	/// <summary>
	/// すべて次の向かう位置をクリアする
	/// </summary>
	public void clearAllNextPosition(){
		if(targetPosPool.Count > 0){
			targetPosPool.Clear();
		}
	}

	/// <summary>
	/// Replaces the final destination of the current route. With no target it becomes the target
	/// and the pool is cleared; with one pooled point that point is replaced; with several only the
	/// last is; with a target but an empty pool the target itself is replaced.
	/// </summary>
	public void clearNextLastAndAddPosition(Vector2 pos){
		if(targetPos == Vector2.zero){
			targetPos = pos;
			clearAllNextPosition();
		}else if(targetPosPool.Count > 0){
			if(targetPosPool.Count == 1){
				clearAllNextPosition();
				targetPosPool.Add(pos);
			}else{
				targetPosPool.RemoveAt(targetPosPool.Count-1);
				targetPosPool.Add(pos);
			}
		}else {
			targetPos = pos;
		}
	}

	public void setCharaID(int _charaID){
		charaID = _charaID;

		//キャラの画像を変更
		render.sprite = dataManager.instance.loadSprite(contentsType.chara,dataManager.instance.charaSprite.chara[charaID].idleImgName);

		init();

		// Applies the same depth rule as myUpdate at once, so a freshly placed character sorts
		// correctly before it moves.
		transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y*0.02f); //Y座標に応じて奥行きを設定

		//越してきたキャラの場合、新規キャラのオブジェクトを削除
		foreach(Transform child in this.gameObject.transform){
			if(child.tag == "new"){
				Destroy(child.gameObject);
			}
		}
	}
	public void loadingInit(){
		rigid.bodyType = RigidbodyType2D.Kinematic;
	}

	/// <summary>
	/// 自動で動かす
	/// </summary>
	public void autoMove(){

		// stopMove clears any scripted target and shows the idle sprite before wandering; clearing
		// isFocus re-enables the collision pause.
		stopMove();

		isFocus = false;
		waitingAnime = true;
		rigid.bodyType = RigidbodyType2D.Dynamic;

		//一定時間ごとに移動するようにする
		if(autoMoveCoroutine != null) StopCoroutine(autoMoveCoroutine);
		autoMoveCoroutine = StartCoroutine(autoMoveLoop());
	}
	/// <summary>
	/// 自動で動かすことを止める
	/// </summary>
	private void stopAutoMove(){
		if(autoMoveCoroutine != null) StopCoroutine(autoMoveCoroutine);
	}

	/// <summary>
	/// 自動で動かすコルーチン
	/// </summary>
	/// <returns>The move loop.</returns>
	private IEnumerator autoMoveLoop(){
		while(true){
			startAnime(charaMoveState.walk);
			// Each step aims at a random point up to 5 units away on each axis. It walks for 1 to
			// 4 seconds taken from autoLoopStopTime, where the integer Random.Range excludes its
			// upper bound so every entry can be picked, then idles 3 to 8 seconds.
			targetPos.x = this.transform.position.x + Random.Range(-5f,5f);
			targetPos.y = this.transform.position.y + Random.Range(-5f,5f);
			yield return new WaitForSeconds(autoLoopStopTime[Random.Range(0,autoLoopStopTime.Length)]);
			targetPos = Vector2.zero;
			stopAnime();
			yield return new WaitForSeconds(Random.Range(3f,8f));
		}
	}

	public void setLayer(int i){
		render.sortingOrder = i;
	}
	public int getLayer(){
		return render.sortingOrder;
	}

	public void changeSprite(string name){
		render.sortingLayerName = name;
	}


	/// <summary>
	/// キャラのアニメーションを開始する
	/// </summary>
	/// <param name="animeType">Type.</param>
	public void startAnime(charaMoveState animeType){

		switch(animeType){
		case charaMoveState.walk:
			_startAnime(dataManager.instance.loadSprites(contentsType.chara,dataManager.instance.charaSprite.chara[charaID].walkImgName),dataManager.instance.charaSprite.chara[charaID].walkAnimeSpeed);
			break;

		case charaMoveState.eat:
			_startAnime(dataManager.instance.loadSprites(contentsType.chara,dataManager.instance.charaSprite.chara[charaID].eatImgName),dataManager.instance.charaSprite.chara[charaID].eatAnimeSpeed,dataManager.instance.charaSprite.chara[charaID].eatMaxIntervalCount,dataManager.instance.charaSprite.chara[charaID].eatInterval);
			break;

		case charaMoveState.idle:
			stopAnime();
			break;
		}

	}
	//キャラをアニメをとめてイドロ画像に変更
	private void stopAnime(){
		_stopAnime(dataManager.instance.loadSprite(contentsType.chara,dataManager.instance.charaSprite.chara[charaID].idleImgName));
	}


	/// <summary>
	/// 画面外なら破棄する
	/// </summary>
	public void outOfScreenDestroyChara(){

		startDestroy = true;
		if(outOfScreenDestroyCharaCoroutine != null) StopCoroutine(outOfScreenDestroyCharaCoroutine);
		outOfScreenDestroyCharaCoroutine = StartCoroutine(_outOfScreenDestroyChara());
	}
	private IEnumerator _outOfScreenDestroyChara(){

		float margin = 0.25f;
		float negativeMargin = -margin;
		// Viewport space runs 0 to 1 across the screen. With the 0.25 margin the character is
		// removed only past -0.25 or 1.25, for example at x = 1.3, and this is checked every 2
		// seconds.
		float positiveMargin = 1f+margin; //1f= 100% 
		WaitForSeconds waitTime = new WaitForSeconds(2f);
		while(true){
			yield return waitTime;

			Vector3 positionInScreen = Camera.main.WorldToViewportPoint(transform.position);
			positionInScreen.z = transform.position.z;

			if(positionInScreen.x <= negativeMargin || 
				positionInScreen.x >= positiveMargin || 
				positionInScreen.y <= negativeMargin || 
				positionInScreen.y >= positiveMargin){
				
				destroyChara();
				yield break;
			}
		}
	}



	//[自動で動いている時に何かに当たったら一度止まり、少し後に再び動き出す]
	private void OnCollisionEnter2D(Collision2D col){
		// Only wandering, unfocused characters react. Clearing waitingAnime makes a bump pause the
		// character once, and delay resumes wandering after 1 to 2 seconds unless it was focused
		// meanwhile.
		if(!isFocus && waitingAnime){
			waitingAnime = false;
			//自動のアニメーションを一度止める
			stopAutoMove();
			stopMove();
			//一度止める
			StartCoroutine(delay());
		}
	}

	private IEnumerator delay(){
		yield return new WaitForSeconds(Random.Range(1f,2f));
		if(!isFocus){
			autoMove();
		}
	}


	/// <summary>
	/// キャラを消す
	/// </summary>
	public void destroyChara(){

		stopMove();
		clearAllNextPosition();

		// Both coroutines are stopped so neither a wander step nor an off-screen check acts on the
		// deactivated object.
		if(autoMoveCoroutine != null) StopCoroutine(autoMoveCoroutine);
		if(outOfScreenDestroyCharaCoroutine != null) StopCoroutine(outOfScreenDestroyCharaCoroutine);
		
		init();

		this.gameObject.SetActive(false);
	}


}
