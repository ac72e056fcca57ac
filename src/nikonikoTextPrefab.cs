/*
 * One scrolling text item. setContetnsAndsow sets the text, an optional icon and a color, then
 * places the item at its resting position shifted by y. Update then moves it left at 100 units per
 * second. Passing targetXForCenter calls centerCallBack once, and passing targetX calls endAnim,
 * which resets the position and text, hides the object, returns to idle and calls endCallBack.
 * Listeners are cleared at every setup and after every end.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class nikonikoTextPrefab : MonoBehaviour {

	[SerializeField]
	RectTransform rect;
	[SerializeField]
	Image imgRender;
	[SerializeField]
	Text txtRender;
	[SerializeField]
	Outline outLine;

	//コールバック
	public UnityEvent centerCallBack;
	public UnityEvent endCallBack;

	//変数
	Vector3 defaultPos = Vector3.zero;
	Vector3 moveSpeed = new Vector3(100f, 0 ,0);
	AnimState animeState;
	float targetX;
	float targetXForCenter;

	//enum
	public enum AnimState {

		idle,
		move,
		center

	}

	//Method

	void Update () {

		//実行してなかったら戻る
		if (animeState == AnimState.idle) return;

		//移動
		rect.localPosition -= moveSpeed * Time.deltaTime;

		// Zero marks the center callback as already fired.
		if (targetXForCenter != 0)
		{

			if (targetXForCenter > rect.localPosition.x ) {

				centerAnim();
				targetXForCenter = 0;

			}

		}

		if (targetX > rect.localPosition.x ) {

			endAnim();

		}

	}

	public void setContetnsAndsow (float canvasWidth, string txt, float y, UnityAction centerCallBack = null, Sprite sprite = null, Color color = default(Color), UnityAction endCallBack = null) {

		// The first position seen becomes the resting position, and later calls reuse it.
		if (defaultPos == Vector3.zero)
		{

			defaultPos = rect.localPosition;
			
		}

		gameObject.SetActive (true);


		//callback
		this.centerCallBack.RemoveAllListeners();
		this.endCallBack.RemoveAllListeners();

		//中身セット
		imgRender.sprite = sprite;
		imgRender.gameObject.SetActive(sprite != null);

		Color outlineColor = Color.black;
		outlineColor.a = 0.8f;
		outLine.effectColor = outlineColor; 
		txtRender.text = txt;

		// default(Color) is transparent black, so leaving out the color gives white text;
		// Color.black has alpha 1 and takes the other branch.
		if (color == default(Color))
		{

			txtRender.color = Color.white;

		} else {

			//色が黒だったらアウトラインも一応黒く
			if (color == Color.black)
			{

				outlineColor = Color.white;
				outlineColor.a = 0.8f;
				outLine.effectColor = outlineColor; 

			}

			txtRender.color = color;
		}

		//ここポジションセット
		var newPos = defaultPos;
		newPos.y += y;
		this.rect.localPosition = newPos;
		
		//コールバックセット
		if (centerCallBack != null) 	this.centerCallBack.AddListener(centerCallBack);
		if (endCallBack != null) 	this.endCallBack.AddListener(endCallBack);

		//目標地点セット
		targetX = 60 + txtRender.preferredWidth + canvasWidth;
		targetX = rect.localPosition.x - targetX;

		targetXForCenter = rect.localPosition.x - 60;

		//一行で終わってたらちょっと中央やめる
		if (txtRender.preferredHeight < 70 && txtRender.preferredWidth < 650)
		{
			targetXForCenter -=  txtRender.preferredWidth * 0.5f;

		} else {

			targetXForCenter -=  txtRender.preferredWidth;

		}

		
		//ステートセット
		this.animeState = AnimState.move;

	}

	public AnimState animState () {
		return animeState;
	}

	public void centerAnim () {

		//センターアニメモードに
		this.animeState = AnimState.center;
		this.centerCallBack.Invoke();

	}

	 public void endAnim () {

		// Returns early on idle items, so setActive(false) can call this on every pooled item
		// without effect.
		if (animeState == AnimState.idle) {

			return;
		}

		//中身やポジションをリセットしてアイドル状態に戻す
		this.rect.localPosition = defaultPos;

		this.txtRender.text = null;
		gameObject.SetActive (false);
		this.animeState = AnimState.idle;

		this.endCallBack.Invoke();
		this.centerCallBack.RemoveAllListeners();
		this.endCallBack.RemoveAllListeners();

	}

}
