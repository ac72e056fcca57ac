/*
 * Reusable message pop-up with one action button and one close button. setUpAndShow and hide both
 * clear old listeners, so callbacks never pile up across uses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class sherePopUp : MonoBehaviour {

    [SerializeField]
    private Button closeBtn,    shareBtn;
    [SerializeField]
    private Text shareTxtRender,balloonTxtRender;

    public void setUpAndShow(string balloonTxt,string shareBtnTxt=null,UnityAction btnCallBack=null,UnityAction closeCallBack = null){
        shareTxtRender.text = shareBtnTxt != null ? shareBtnTxt : "OK"; //共有しないときのため
        balloonTxtRender.text = balloonTxt;

		//初期化
		init ();

        if (btnCallBack != null)
        {
            shareBtn.onClick.AddListener(btnCallBack);

        }
        if (closeCallBack != null)
        {
            closeBtn.onClick.AddListener(closeCallBack);
        }
        // Added after closeCallBack so that callback runs before the pop-up hides; the share
        // button does not hide the pop-up by itself.
        closeBtn.onClick.AddListener(hide);
        gameObject.SetActive(true);
	}

	private void init(){
		shareBtn.onClick.RemoveAllListeners ();
		closeBtn.onClick.RemoveAllListeners ();
	}

    public void hide()
    {
		init ();
        gameObject.SetActive(false);
    }
	
}
