/*
 * One purchase row whose button reports the row's myID to btnClickAction, which the owning panel
 * assigns before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class buyCoinContent : MonoBehaviour
{

	[HideInInspector]
	public int myID;

    public Text itemNameTxt;
    public Text itemPriceTxt;
    public Button btn;
	public GameObject loading;

    public UnityAction<int> btnClickAction;

	/*---------------
	Awake
	---------------*/
    private void Awake()
    {
		this.btn.onClick.AddListener(()=>{btnClickAction.Invoke(this.myID);});
    }
}
