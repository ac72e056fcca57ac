/*
 * Scene-wide confirmation dialog reached through instance. Callers call setText first, then
 * setEvent if needed, then setActive(true); setEvent reads the No label written by setText to
 * decide whether to attach the No callback. Both setText and setEvent finish by adding handlers
 * that hide the dialog, and in setEvent these come after the callbacks so the callbacks run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class yesNobox : MonoBehaviour {

    [SerializeField]
    public GameObject wrap;
    [SerializeField]
    public Text mainTxt;
    [SerializeField]
    public Text YbtnTxt;
    [SerializeField]
    public Text NbtnTxt;
    [SerializeField]
    public Button Ybtn;
    [SerializeField]
    public Button NBtn;

    public static yesNobox instance { get; private set; }

    private void Awake()
    {
        // The first instance wins; later copies destroy their own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        wrap.SetActive(false);
        NBtn.gameObject.SetActive(false);
    }

    public void setText(string mainTxt,string yesTxt=null,string noTxt=null)
    {
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();
        setUpCloseEvent();


        // An empty message logs and returns after the listeners have already been reset to
        // close-only, so the previous text stays.
        if (mainTxt == string.Empty)
        {
            Debug.LogError("mainTxtが空だよ");
            return;
        }
        this.mainTxt.text = mainTxt;
        //デフォルトで文字中央寄せ
        this.mainTxt.alignment = TextAnchor.MiddleCenter;

        YbtnTxt.text = yesTxt;
        NbtnTxt.text = noTxt;

        // The No button shows only when a No label is given.
        NBtn.gameObject.SetActive(noTxt != null);
        

    }

    public void setText_autoCentering(string mainTxt, string yesTxt = null, string noTxt = null)
    {
        setText(mainTxt, yesTxt, noTxt);

        //強制的に成功時に左寄せ変更
        if (mainTxt.Length <= 16)
        {
            this.mainTxt.alignment = TextAnchor.MiddleCenter;
        }else
        {
            this.mainTxt.alignment = TextAnchor.MiddleLeft;
        }
    }

    public void setEvent(UnityAction yesBtnCallBack=null, UnityAction noBtnCallBack = null)
    {
        // This also clears the close handlers that setText added; setUpCloseEvent at the end puts
        // them back.
        Ybtn.onClick.RemoveAllListeners();
        NBtn.onClick.RemoveAllListeners();



        Ybtn.onClick.AddListener(() =>
        {
            if(yesBtnCallBack != null)
            {
                yesBtnCallBack();
            }
        });

        if (!string.IsNullOrEmpty(this.NbtnTxt.text))
        {
            NBtn.onClick.AddListener(() =>
            {
                if (noBtnCallBack != null)
                {
                    noBtnCallBack();
                }
            });
        }

        setUpCloseEvent();

    }

    public void setActive(bool isShow)
    {
        wrap.SetActive(isShow);
    }

    private void setUpCloseEvent()
    {
        Ybtn.onClick.AddListener(() =>
        {
            wrap.SetActive(false);
        });
        NBtn.onClick.AddListener(() =>
        {
            wrap.SetActive(false);
        });
    }

}
