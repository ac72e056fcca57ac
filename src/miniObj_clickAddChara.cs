/*
 * Plays a character's walking animation. setCharaID loads the walk frames into a one-entry cache,
 * which is rebuilt only when the id changes, resizes the image and restarts a coroutine that
 * changes the frame every 0.3 seconds. finishAnime stops the coroutine and hides the new marker.
 * The image width scales with the sprite's bounds relative to the sprite present at Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class miniObj_clickAddChara : MonoBehaviour {

	//object--------------------------------------------------------------
	[SerializeField] Image render;
	[SerializeField] GameObject newObj;
	[SerializeField] GameObject txt;
	[SerializeField] Animator anim;

	public struct charaCache
	{

		public int charaID;
		public Sprite[] sprite;
		public int maxCount;

	}

	//変数-------------------------------------------------------------
	readonly int anim_showAnime = Animator.StringToHash("showAnime");

	readonly WaitForSeconds waitTime = new WaitForSeconds(0.3f);

	Vector2 defaultSpriteSize;
	float defaultSpriteBoundsX;
	Vector2 spriteRectSize = Vector2.zero;
	RectTransform spriteRect;
	
	Coroutine loopAnimeCoroutine;
	bool endLoopAnime;
	/// <summary>
	/// Holds only the most recent character's frames; a different id replaces them.
	/// </summary>
	charaCache cacheObj;

	
	//初期化-----------------------------------------------------------
	void Awake () 
	{

		spriteRect = render.gameObject.GetComponent<RectTransform>();
		defaultSpriteBoundsX = render.sprite.bounds.size.x;
		defaultSpriteSize = spriteRect.sizeDelta;
		
	}

	//ボタンを押した時に呼ばれる関数

	public void setCharaID (int charaID, bool isNew) {

		newObj.SetActive(isNew);
		endLoopAnime = false;

		//キャッシュが無かったらキャッシュにいれるよ、あったら引っ張ってくるよ
		if (cacheObj.sprite == null)
		{

			cacheObj = this.setUpAniemObj(charaID);

		} else {

			if (cacheObj.charaID != charaID)
			{

				cacheObj = this.setUpAniemObj(charaID);

			}
		}

		//実行中だったら止める
		if (loopAnimeCoroutine != null)
		{
			// Stopping the old coroutine first keeps only one frame loop running.
			StopCoroutine(this.loopAnimeCoroutine);
		}

		//コルーチンスタート
		loopAnimeCoroutine = StartCoroutine(this.loopAnime(cacheObj.sprite, cacheObj.maxCount));

	}


	private IEnumerator loopAnime (Sprite[] sprite, int max) {
		
		int count = 0;
		this.anim.SetTrigger(anim_showAnime);

		for (;;)
		{

			render.sprite = sprite[count];

			count++;
			// With max 4, the frames run 0, 1, 2, 3, 0 and so on.
			if (count == max) count = 0;

			yield return waitTime;

			// The end flag is checked only after each wait, so a frame change can still happen
			// after it is set.
			if (endLoopAnime) {

				yield break;

			}
		}

	}

	private charaCache setUpAniemObj (int charaID) {

		charaCache data = new charaCache();

		data.charaID = charaID;
		data.maxCount = dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[charaID].sprite].walkImgName.Length;
		data.sprite = new Sprite[data.maxCount];

		for (var i = 0; i < data.maxCount; i++)
		{
			data.sprite[i] = dataManager.instance.loadSprite(contentsType.chara, dataManager.instance.charaSprite.chara[dataManager.instance.charaState.param[charaID].sprite].walkImgName[i]);
		}

		render.sprite = data.sprite[0];

		spriteRectSize = this.defaultSpriteSize;
		// Example: default width 100, default bounds 1 and new bounds 1.5 give a width of 150; the
		// height is unchanged.
		spriteRectSize.x *= render.sprite.bounds.size.x / this.defaultSpriteBoundsX;
		spriteRect.sizeDelta = spriteRectSize;

		return data;

	}

	public void finishAnime()
	{

		endLoopAnime = true;
		if (endLoopAnime)
		{

			if (loopAnimeCoroutine != null)
			{
				StopCoroutine(this.loopAnimeCoroutine);
			}

			this.endLoopAnime = false;
		}
		
		newObj.SetActive(false);

	}

}
