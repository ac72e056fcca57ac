/*
 * Flip-book animation base for sprite renderers. Subclasses start a loop over a sprite array and
 * stop it to show a still frame, and each component runs at most one loop at a time.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 画像を切り替えるパラパラアニメ
/// </summary>
public class paraparaAnime : MonoBehaviour
{
    [SerializeField]
    protected SpriteRenderer render;

    private Coroutine animeCoroutine;

    /// <summary>
    /// speed秒ごとに画像を切り替える。maxIntervalCount周したらinterval秒休む
    /// </summary>
    protected void _startAnime(Sprite[] sprites, float speed, int maxIntervalCount = 0, float interval = 0f)
    {
        if (animeCoroutine != null) StopCoroutine(animeCoroutine);
        // The previous loop is stopped before the empty check, so a null or empty array just stops
        // the animation and keeps the current frame.
        if (sprites == null || sprites.Length == 0) return;
        animeCoroutine = StartCoroutine(anime(sprites, speed, maxIntervalCount, interval));
    }

    /// <summary> アニメを止めて画像を戻す </summary>
    protected void _stopAnime(Sprite sprite)
    {
        if (animeCoroutine != null) StopCoroutine(animeCoroutine);
        animeCoroutine = null;
        render.sprite = sprite;
    }

    private IEnumerator anime(Sprite[] sprites, float speed, int maxIntervalCount, float interval)
    {
        // A speed of zero or less falls back to 0.2 seconds per frame.
        var wait = new WaitForSeconds(speed > 0 ? speed : 0.2f);
        int loopCount = 0;
        while (true)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                render.sprite = sprites[i];
                yield return wait;
            }
            loopCount++;
            // Example: 4 frames at 0.1 s with maxIntervalCount 2 and interval 1 plays for 0.8 s
            // and then rests for 1 s. A maxIntervalCount of 0 turns the rest off.
            if (maxIntervalCount > 0 && loopCount >= maxIntervalCount)
            {
                loopCount = 0;
                yield return new WaitForSeconds(interval);
            }
        }
    }
}
