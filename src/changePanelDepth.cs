/*
 * Either button swaps which of two wrappers is drawn in front, by moving the other one to first
 * sibling so it renders behind; nowPanel records which is in front.
 */
using UnityEngine;
using UnityEngine.UI;

public class changePanelDepth : MonoBehaviour {

	//プレハブ情報-------------
	[SerializeField]
	GameObject wrap1;
	[SerializeField]
	Button wrap1Btn;
	
	[SerializeField]
	GameObject wrap2;
	[SerializeField]
	Button wrap2Btn;
	int nowPanel = 1;

	void Awake () {

		wrap1Btn.onClick.AddListener (clickBtn);
		wrap2Btn.onClick.AddListener (clickBtn);

	}

	void clickBtn() {

		if (nowPanel == 2)
		{

			wrap2.transform.SetAsFirstSibling();
			nowPanel = 1;

		} else {

			wrap1.transform.SetAsFirstSibling();
			nowPanel = 2;
		}

	}

}
