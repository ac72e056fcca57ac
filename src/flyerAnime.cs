/*
 * Shows the flyer animation object and fires the free or buy animator trigger; the trigger names
 * are hashed once, so each call skips the string lookup.
 */
using UnityEngine;

/// <summary>
/// チラシを配るアニメ
/// </summary>
public class flyerAnime : MonoBehaviour
{
    [SerializeField] Animator anim;
    readonly int anim_free = Animator.StringToHash("free");
    readonly int anim_buy = Animator.StringToHash("buy");

    public void startAnime(flyerType type)
    {
        gameObject.SetActive(true);
        anim.SetTrigger(type == flyerType.free ? anim_free : anim_buy);
    }
}
