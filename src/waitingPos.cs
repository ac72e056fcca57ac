using UnityEngine;

/// <summary>
/// A waiting slot in a chain of slots. Each slot pulls the character from its beforeObj slot once
/// the slot is empty. A slot whose finalPos is set instead takes the nearest non-focused object
/// tagged "chara" around finalPos. The chosen update is passed to fieldSean.instance.loop with 0.5f
/// from Awake. Moves go through startMoveChara, and destroyChara removes the current character and
/// returns its ID.
/// </summary>
public class waitingPos : fieldPos {

	/// <summary> 前のobj </summary>
	[SerializeField]
	public waitingPos beforeObj;

    /// <summary> 最終到着地点 </summary>
    [SerializeField]
    protected GameObject finalPos;


    /// <summary> キャラいるかどうか </summary>
    public bool hasChara{
        get{
            return this.chara != null;
        }
    }

    /// <summary> キャラ消す関数 </summary>
    public int destroyChara(){
        // Returns -1 when the slot is empty, so callers can tell an empty slot from a real ID.
        if (this.chara == null)
        {
            return -1;
        }

        int _ret = 0;
        chara chara = this.chara.GetComponent<chara>();
        chara.destroyChara();
        // The ID is read after destroyChara, from the component reference that is still held.
        _ret = chara.CharaID;
        init();
        return _ret;
    }


    public override void Awake() {
        base.Awake();
		// finalPos selects the mode once, in Awake. Setting it later does not switch the update.
		if(finalPos == null){
			StartCoroutine(fieldSean.instance.loop(0.5f,() => {
				myUpdate();
			}));
		}else{
			StartCoroutine(fieldSean.instance.loop(0.5f,() => {
				finalPosUpdate();
			}));
		}
    }


    private void myUpdate()
    {
		// Waits while this slot is occupied or the previous one is empty. A slot without finalPos
		// needs beforeObj set, or this line throws.
		if(this.chara != null || beforeObj.chara == null){
			return;
		}

		// Copies the character and ID before calling init on the previous slot, so the values are
		// taken before that slot is reset.
		this.chara = beforeObj.chara;
		charaID = beforeObj.charaID;
		beforeObj.init();

		startMoveChara(this.chara,gameObject.transform.position);    
    }

    private void finalPosUpdate() {
		if(this.chara != null){
			return;
		}

		// Returns null when no tagged object is free, and the next update tries again.
		this.chara = closeDistanceObjWithTag(finalPos,"chara");

		if(this.chara != null){
			charaID = this.chara.GetComponent<chara>().MyID;
			startMoveChara(this.chara,gameObject.transform.position);  
		}
    }

    ///<summary>
    ///近いのを見つける
    ///</summary>
    private GameObject closeDistanceObjWithTag(GameObject target,string tagName){
            GameObject[] tagNameList = GameObject.FindGameObjectsWithTag(tagName);
            float leng = 0;
            float leng_s = 0;
            GameObject returnObj = null;
            foreach (GameObject objs in tagNameList)
            {
				// Every object tagged "chara" needs a chara component here. Focused characters are
				// never picked.
				if(objs.GetComponent<chara>().isFocus){ 
					continue;
				}
                leng = Vector2.Distance(objs.transform.position,target.transform.position);
                // Keeps the smallest distance found. For example, distances 3, 1 and 2 pick the
                // object at 1, and on a tie the first one found stays.
                if ((returnObj == null) || (leng_s > leng))
                {
                    leng_s = leng;
                    returnObj = objs;
                }
            }
            return returnObj;
        }
}
