/*
 * Shared pop-up frame that hosts one content object at a time. init places the content under inner
 * and can show the player's money, while show and hidePopUp toggle the frame. When the frame is
 * disabled, the content moves back to pool and the reference is cleared, so the next init starts
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class popUp : MonoBehaviour {

	[SerializeField]
	private GameObject inner;
    [SerializeField]
    private GameObject pool;
    [SerializeField]
	public Button btn;
	[SerializeField]
	private GameObject hasMoneyWrap;
	[SerializeField]
	private Text hasMoneyTxt;

	GameObject contents;
	private void Awake ()
	{
		btn.onClick.AddListener (hidePopUp);
        
    }
	public void init(GameObject  _contents,bool showHasMoney = false){
		// A second init with no hide in between logs an error but still replaces the content.
		if (contents != null) {
			Debug.LogError ("class popUp : contetns内が空じゃないのに呼び出してるよ");
		}
		contents = _contents;
		_contents.transform.SetParent (inner.transform, false);
		hasMoneyWrap.SetActive (showHasMoney);
		if (showHasMoney) {
			hasMoneyTxt.text = string.Format ("所持コイン {0:#,0}", gameManager.instance.money);
		}



	}

	public void showMoney(){
		hasMoneyTxt.text = string.Format ("所持コイン {0:#,0}", gameManager.instance.money);
	}

	public void show(){
		gameObject.SetActive (true);
	}

	public void hidePopUp (){
		gameObject.SetActive (false);
	}
    private void endAnime()
    {
        gameObject.SetActive(false);
    }
    private void OnDisable()
    {
        contents.transform.SetParent(pool.transform, false);
        contents = null;
	}



}
