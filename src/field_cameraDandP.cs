/*
 * Restricts the inherited pinch, drag and tap camera handling to one of several pan-area and
 * maximum-zoom presets, and suspends that handling while UI is shown. Awake appends the
 * inspector's current limits as the last preset, then applies the preset index stored in the save
 * data, so that index must lie within both lists. While isShowUI is true, only the touch anchor
 * offset is updated, keeping it on the finger's current world position for when the base handling
 * resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class field_cameraDandP : pichAndDragAndTap {

	[System.Serializable]
	public struct moveList{
		public float[] List;
		public moveList(float[] list){
			List = list;
		}
	}
	[SerializeField]
	List<float> maxZoomLimit;
	[SerializeField]
	List<moveList> moveAreaLimit;

	protected override void Awake(){
		maxZoomLimit.Add(maxZoom);

		//移動制限の追加
		float[] _moveList = new float[4]; //0:left,1,top,2right,3bottom
		moveArea.CopyTo(_moveList,0); //移動制限と配列を揃える

		moveList temp = new moveList(_moveList);
		moveAreaLimit.Add(temp);

		//移動モード
		moveAndMaxZoom(dataManager.instance.saveObj.moveAndZoom);

		gameManager.instance.myUpdate.AddListener(myUpdate);
	}

	/// <summary>
	/// 移動モードで移動制限をかける
	/// </summary>
	/// <param name="moveAreaAndMaxZoomLimit">Move area and max zoom limit.</param>
	public void moveAndMaxZoom(int moveAreaAndMaxZoomLimit){
		setMoveAndMaxZoom(moveAreaLimit[moveAreaAndMaxZoomLimit].List,maxZoomLimit[moveAreaAndMaxZoomLimit]);
	}

	private Coroutine corutine;
	WaitForSeconds delay = new WaitForSeconds(0.1f);
	/// <summary>
	/// 食べたくキャラを入れを追加するモードにする
	/// </summary>
	/// <param name="isTap">If set to <c>true</c> is tap.</param>
	public void tapAddChara(bool isTap){
		// Each call holds isShowUI true and restarts a 0.1 second timer, so the flag clears 0.1 s
		// after the last call.
		gameManager.instance.isShowUI = true;
		if(corutine != null) StopCoroutine(corutine);
		corutine = StartCoroutine(changeFlag());
	}

	protected override void myUpdate(){

		if(gameManager.instance.isShowUI){

			//2本指なら拡縮
			if(Input.touchCount == 2){
				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);
				//どちらかがはなれていたら
				if(touch0.phase == TouchPhase.Ended || touch1.phase == TouchPhase.Ended){
					//新しいピンチの始点座標をセット
					if(touch0.phase != TouchPhase.Ended){
						offset = cam.ScreenToWorldPoint(touch0.position);
					}else {
						offset = cam.ScreenToWorldPoint(touch1.position);
					}
				}
			}else if(Input.touchCount == 1){
				Touch touch0 = Input.GetTouch(0);
				//スワイプ開始時カメラ中心を起点に指定する
				if(touch0.phase == TouchPhase.Began){
					offset = cam.ScreenToWorldPoint(touch0.position);
				}
			}
		}else {
			base.myUpdate();
		}

	}


	private IEnumerator changeFlag(){
		yield return delay;
		gameManager.instance.isShowUI = false;
	}

}
