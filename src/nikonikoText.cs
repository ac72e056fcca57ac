/*
 * Queues scrolling text messages and plays them on pooled nikonikoTextPrefab children across three
 * rows. setAndShow adds a message to contents and starts it only when every pooled item is idle or
 * an earlier message has already reached its center point. Each started message calls centerEnd,
 * which either starts the next queued message or marks the view ready. Rows cycle through targetY,
 * and setActive(false) drops queued messages and ends the ones on screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class nikonikoText : MonoBehaviour {

	[SerializeField]
	GameObject prefab;
	[SerializeField]
	RectTransform myTransForm;
	[SerializeField]
	Canvas canvas;

	//プレハブreg
	[SerializeField]
	List<nikonikoTextPrefab> prefabScripts = new List<nikonikoTextPrefab>();
	private int posCounter = 0;
	bool isStandByOk = false;
	float canvasWidth;

	/// <summary>
	/// Three vertical offsets, each one fifth of the canvas height below the previous one.
	/// </summary>
	float[] targetY = new float[3];

	List<content> contents = new List<content>();
	bool activity = true;

	struct content {

		public string txt;
		public Sprite sprite;
		public Color color;

	}

	void Awake () {

		// Child items that already exist become the first members of the pool.
		foreach (Transform item in gameObject.transform)
		{
			var script = item.GetComponent<nikonikoTextPrefab>();
			prefabScripts.Add(script);
			
		}
		
	}

	public void setActive  (bool isShow) {

		if (isShow)
		{

			this.activity = true;

		} else {

			this.activity = false;

			//データ消す
			this.contents.Clear();

			//表示してるものはすぐ消す
			for (var i = 0; i < prefabScripts.Count; i++)
			{

				prefabScripts[i].endAnim();

			}
		}

	}

	void Start () {

		//スクリーン幅取ってくる
		canvasWidth = Screen.width / canvas.scaleFactor;

		// The offsets are negative: Screen.height 1000 at scale factor 1 gives -200, -400 and
		// -600.
		float width = Screen.height / -canvas.scaleFactor / 5f;
		float posY = 0;

		for (var i = 0; i < targetY.Length; i++)
		{

			posY += width;
			targetY[i] = posY; 

		}

	}

	public void setAndShow (string txt, Sprite sprite = null, Color color = default(Color)) {

		if (!activity) return;

		var instance = new content();
		instance.txt = txt;
		instance.sprite = sprite;
		instance.color = color;
		contents.Add (instance);
		setAndShow ();

	}

	private void setAndShow () {

		//のぼせマネージャが１つでもアニメ中なら処理を揃えるよ
		if(prefabScripts.Count > 0){
			// isStandByOk skips the idle check once a message has passed its center with the queue
			// empty.
			if (!isStandByOk) {
				
				for (var i = 0; i < prefabScripts.Count; i++)
				{
				
					if(prefabScripts[i].animState() != nikonikoTextPrefab.AnimState.idle) return;

				}
			}

		}

		show ();
	}

	private void show () {
		
		if (contents.Count == 0) return;

		isStandByOk = false;
		nikonikoTextPrefab instance = createInstance();
		instance.setContetnsAndsow(canvasWidth, contents[0].txt, targetY[posCounter], centerEnd, contents[0].sprite, contents[0].color , animeEnd);
		contents.RemoveAt(0);
		posCounter++;
		// After the third row, placement wraps back to row 0.
		if (posCounter == targetY.Length) posCounter = 0;

	}

  	private void centerEnd () {

		if (contents.Count == 0)
		{
			this.isStandByOk = true;

		} else {

			show();
			
		}

	}
	
	private void animeEnd () {



	}

	private nikonikoTextPrefab createInstance () {
		
		//最初に使えるヤツいないか探索
		if(prefabScripts.Count > 0){
			for (int i = 0; i < prefabScripts.Count; i++)
			{
				
			// The first idle item is reused; a new one is created and added to the pool only when
			// every item is busy.
			if (prefabScripts[i].animState() == nikonikoTextPrefab.AnimState.idle) return prefabScripts[i];

			}
		}
		
		//いないなら作成
		GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		instance.transform.SetParent(gameObject.transform, false);
		nikonikoTextPrefab instanceScript = instance.GetComponent<nikonikoTextPrefab>();
		prefabScripts.Add(instanceScript);

		return instanceScript;

	}

}
