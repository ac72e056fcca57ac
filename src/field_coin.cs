/*
 * Moves one pooled coin. When enabled it drops as a dynamic body, and on first touching an object
 * tagged coin_box it becomes a kinematic trigger one second later so it settles in the box.
 * moveToPos then flies it toward a viewport point at 35 units per second until it is within 1
 * unit, where it deactivates itself.
 */
using UnityEngine;

public class field_coin : MonoBehaviour {

	public bool isMove{get;private set;}

	//[コイン本体のリジッドキネマティック化]
	bool isKinematic;

	[SerializeField]
	private Rigidbody2D rigid;
	[SerializeField]
	private BoxCollider2D col;

	//コイン最終形坐標
	Vector2 scorePos;

	void Awake(){
		gameManager.instance.myUpdate.AddListener(myUpdate);
		isMove = false;
	}
	void OnEnable(){

		this.isKinematic = false;

		rigid.bodyType = RigidbodyType2D.Dynamic;
		col.isTrigger = false;
		rigid.AddForce(new Vector3(0.3f,2f,0f));
	}

	//コイン箱に着地した時の処理
	void OnCollisionEnter2D(Collision2D coll){
		if(coll.gameObject.tag != "coin_box"){ return;}
		// The flag ensures only the first landing schedules the switch; OnEnable clears it for the
		// next reuse.
		if(isKinematic){ return;}

		isKinematic = true;

		//コインの落下速度を一度落とすためのキネマティック化
		StartCoroutine(fieldSean.instance.delay(1f,() => {
			rigid.bodyType = RigidbodyType2D.Kinematic;
			col.isTrigger = true;
		}));

	}

	/// <summary>
	/// 最終的な座標へ移動を開始する
	/// </summary>
	/// <param name="_scorePos">Score position.</param>
	public void moveToPos(Vector2 _scorePos){
		scorePos = _scorePos;
		rigid.bodyType = RigidbodyType2D.Kinematic;
		col.isTrigger = true;

		isMove = true;
	}

	private void myUpdate(){
		if(!isMove){ return;}

		// Converting every frame keeps the target on the same screen spot even while the camera
		// pans or zooms.
		Vector3 scorePos = objectToRectPosition(new Vector3(this.scorePos.x,this.scorePos.y,0f)); //ワールド座標に変換

		float distance = Vector2.Distance(transform.position,scorePos);
		if(distance < 1f){
			this.gameObject.SetActive(false);
			isMove = false;
		}
		float angle = Mathf.Atan2(scorePos.y - transform.position.y,scorePos.x-transform.position.x);
		transform.Translate(Time.deltaTime*35*Mathf.Cos(angle),Time.deltaTime*35*Mathf.Sin(angle),0);
	}


	//ビューポート座標をワールド座標に変換する
	Vector3 objectToRectPosition(Vector3 WorldObject){
		Vector3 temp = Camera.main.ViewportToWorldPoint(WorldObject);
		return new Vector3(temp.x,temp.y,0);
	}

}
