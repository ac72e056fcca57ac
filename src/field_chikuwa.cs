/*
 * Animates the mascot beside the dishes. A 20 second timer plays a random entry from slow while
 * every dish is empty and from other while food remains, and isAnime blocks a new clip while one
 * is playing. Clips with endTime above zero return to idleSprite and set popChikuwa after that
 * many seconds. On the first empty event the mascot may instead be hidden and omochi shown, until
 * the player adds food.
 */
using UnityEngine;
using System.Collections;

public class field_chikuwa : paraparaAnime {

	[System.Serializable]
	private struct chikuwaAnimeSetting{
		[SerializeField]
		public string name;
		public float speed;
		public int intervalCount;
		public float interval;
		public bool useAnime;
		public float endTime;
	}
	[SerializeField]
	private Animator anim;
	private readonly int anim_popChikuwa = Animator.StringToHash("popChikuwa");

	[SerializeField]
	private Sprite idleSprite;
	[SerializeField]
	private chikuwaAnimeSetting[] slow;
	[SerializeField]
	private chikuwaAnimeSetting[] other;
	[SerializeField]
	private field_omochi omochi;

	private bool isFirstLoad = true;
	private bool isShowOmochiAndChikuwa = true;
	private bool isAnime = false;
	private bool isEmpty = false; //チクワの皿に何もない

	//[コルーチン]
	private Coroutine chikuwaAnimeCorutine;
	private Coroutine endAnimationCorutine;


	void Awake(){
		transform.position = new Vector3(transform.position.x,transform.position.y,transform.position.y*0.02f); //Y座標に応じて奥行きを設定
	}


	/// <summary>
	/// チクワアニメーション開始
	/// </summary>
	/// <param name="animation">Animation.</param>
	private void chikuwaStartAnime(chikuwaAnimeSetting animation){

		if(isAnime){ return;}
		isAnime = true;

		anim.SetBool(anim_popChikuwa,false);
		if(animation.useAnime){
			_startAnime(dataManager.instance.loadSliceSprite(contentsType.chikuwa,animation.name),animation.speed,animation.intervalCount,animation.interval);
		}else {
			render.sprite = dataManager.instance.loadSprite(contentsType.chikuwa,animation.name);
		}

		// With endTime zero or less, isAnime stays set until stopAnime runs, so timer callbacks
		// before then do nothing.
		if(animation.endTime > 0){
			endAnimationCorutine = StartCoroutine(endAnime(animation.endTime));
		}

	}
	private IEnumerator endAnime(float endTime){
		yield return new WaitForSeconds(endTime);
		_stopAnime(idleSprite);
		anim.SetBool(anim_popChikuwa,true);
		isAnime = false;
	}
	//チクワのアニメーションを停止、デフォルトの画像に差し替え
	private void stopAnime(){
		
		if(chikuwaAnimeCorutine != null)  StopCoroutine(chikuwaAnimeCorutine);

		_stopAnime(idleSprite);
		anim.SetBool(anim_popChikuwa,true);
		isAnime = false;

		// Re-arming here keeps the 20 second cycle going after the player adds food.
		startCikuwaAnimeCorutine(); //アニメが終わったらコルーチンを再登録
	}


	/// <summary>
	/// すべての餌が無くなった時に呼び出し
	/// </summary>
	public void allEmptyFood(){

		if(endAnimationCorutine != null) { //チクワの出現アニメが終わるまでに餌が無くなった場合はアニメを止める
			StopCoroutine(endAnimationCorutine);
			_stopAnime(idleSprite);
			isAnime = false;
		}

		isEmpty = true;
		if(isFirstLoad){
			//初回のみ、アニメを無しでチクワが出た状態にする
			isShowOmochiAndChikuwa = Random.Range(0, 100) > 85;
			isFirstLoad = false;
			omochi.show(isShowOmochiAndChikuwa,false);
			if(isShowOmochiAndChikuwa){
				render.enabled = false;
			}else {
				chikuwaStartAnime(slow[Random.Range(0,slow.Length)]);
			}
		}else{
			startCikuwaAnimeCorutine();
		}
	}
	/// <summary>
	/// プレイヤーがエサを入れた場合に呼び出し
	/// </summary>
	public void userClickHasFood(){
		if(isShowOmochiAndChikuwa){
			isShowOmochiAndChikuwa = false;
			render.enabled = true;
			omochi.show(isShowOmochiAndChikuwa,true);
		}
		isEmpty = false;
		stopAnime();
	}

	private void startCikuwaAnimeCorutine(){

		// Both pending coroutines are stopped first, so only one timer and no stale end-of-clip
		// callback remain.
		if(endAnimationCorutine != null) StopCoroutine(endAnimationCorutine);
		if(chikuwaAnimeCorutine != null){ StopCoroutine(chikuwaAnimeCorutine); }

		chikuwaAnimeCorutine = StartCoroutine(fieldSean.instance.delay(20f,() => {
			// isEmpty is read when the timer fires, not when it was set, so food added in between
			// selects other.
			if(isEmpty){
				chikuwaStartAnime(slow[Random.Range(0,slow.Length)]);
			}else {
				chikuwaStartAnime(other[Random.Range(0,other.Length)]);
			}
		}));

	}

}
