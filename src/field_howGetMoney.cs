/*
 * Shows a coin gain such as +1,200 for 1.5 seconds, then hides it. Each call starts its own hide
 * timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// もらったコインの数を少しの間表示する
/// </summary>
public class field_howGetMoney : MonoBehaviour
{
    [SerializeField] Text txt;
    WaitForSeconds waitTime = new WaitForSeconds(1.5f);

    public void howGetMoney(int money)
    {
        txt.text = string.Format("+{0:#,0}", money);
        txt.gameObject.SetActive(true);
        StartCoroutine(hide());
    }

    IEnumerator hide()
    {
        yield return waitTime;
        txt.gameObject.SetActive(false);
    }
}
