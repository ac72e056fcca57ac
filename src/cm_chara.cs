/*
 * Moves a pooled 2D character sprite along a queue of waypoints, with a walking animation made by
 * flipping the sprite. A call to startMove gives the first target, and addNextPosition adds later
 * ones. myUpdate runs from gameManager's shared update event, and when the pool of waypoints gets
 * low it starts polling for when the character has left the screen. destroyChara resets the object
 * and turns it off so it can be used again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class cm_chara : MonoBehaviour
{
    /// <summary>
    /// Raised once by the off-screen check after the character has passed the margin around the
    /// camera view.
    /// </summary>
    [HideInInspector] public UnityEvent finishMoveEvent;
    [SerializeField] protected Rigidbody2D rigid;
    [SerializeField] protected SpriteRenderer render;
    [SerializeField] protected SpriteRenderer iconRender;
    /// <summary>
    /// True from startMove until the first waypoint is reached; while it is set, the next arrival
    /// moves both renderers to the "front" sorting layer.
    /// </summary>
    bool isSetFirstTimePos;
    /// <summary>
    /// Vector2.zero means "not moving": stopMove sets it, and myUpdate skips all movement while it
    /// holds, so a waypoint placed exactly at the origin cannot be used as a target.
    /// </summary>
    Vector2 targetPos = new Vector2();
    /// <summary>
    /// Waypoints still to visit, in order; index 0 becomes the next targetPos.
    /// </summary>
    List<Vector2> targetPosPool = new List<Vector2>();


    private void Awake()
    {
        // Depth follows height, z = y * 0.02; for example y = 5 gives z = 0.1. myUpdate keeps this
        // relation every frame while moving.
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.y * 0.02f);

        init();
    }
    void OnEnable()
    {
        // The object is driven by gameManager's event instead of Unity's Update, so it only moves
        // while enabled and while that event is raised.
        gameManager.instance.myUpdate.AddListener(myUpdate);
    }
    void OnDisable()
    {
        gameManager.instance.myUpdate.RemoveListener(myUpdate);
    }

    public void init(Sprite charaSprite, Sprite iconSprite)
    {
        render.sprite = charaSprite;
        iconRender.sprite = iconSprite;
    }
    void init()
    {
        // Restores the idle physics state; startMove switches the body to Kinematic so moving the
        // transform directly is not fought by physics.
        rigid.bodyType = RigidbodyType2D.Dynamic;
        render.sortingLayerName = "under";
        iconRender.sortingLayerName = "under";
    }


    Vector3 movePos = Vector3.zero;

    void myUpdate()
    {
        if (gameManager.instance.isStopTime) return;

        if (targetPos != Vector2.zero)
        {
            // A target is swapped only when another waypoint is queued; with an empty pool the
            // character keeps steering toward the last targetPos.
            if (targetPosPool.Count > 0)
            {
                var dis = Vector2.Distance(this.transform.position, targetPos);
                if (dis < 0.15f)
                {
                    if (isSetFirstTimePos)
                    {
                        isSetFirstTimePos = false;
                        changeSprite("front");
                    }
                    targetPos = targetPosPool[0];
                    targetPosPool.RemoveAt(0);

                    // The off-screen watch starts when two waypoints are left after this removal;
                    // for example, a pool of 3 drops to 2 here and the watch begins.
                    if (targetPosPool.Count == 2)
                    {
                        outOfScreenDestroyChara();

                    }
                }
            }
            var angle = Mathf.Atan2(targetPos.y - this.transform.position.y, targetPos.x - this.transform.position.x);
            movePos = this.transform.position;
            // Adds a step of deltaTime along the unit direction, so the speed is one world unit
            // per second whatever the distance.
            movePos.x += Time.deltaTime * Mathf.Cos(angle);
            movePos.y += Time.deltaTime * Mathf.Sin(angle);
            movePos.z = this.transform.position.y * 0.02f;
            this.transform.position = movePos;
        }
    }

    public void startMove(Vector2 pos)
    {
        // A character whose sprite was cleared by destroyChara, or never set, ignores start
        // requests.
        if (render.sprite == null) return;
        isSetFirstTimePos = true;
        rigid.bodyType = RigidbodyType2D.Kinematic;
        targetPos = pos;
        startAnime();
    }
    public void stopMove()
    {
        stopAnime();
        targetPos = Vector2.zero;
    }

    public void addNextPosition(Vector2 pos)
    {
        targetPosPool.Add(pos);
    }
    public void clearNextPosition()
    {
        if (targetPosPool.Count > 0)
        {
            targetPosPool.Clear();
        }
    }

    public void changeSprite(string name)
    {
        render.sortingLayerName = name;
        iconRender.sortingLayerName = name;
    }

    Coroutine flipAnimeCoroutine;
    void stopAnime()
    {
        if (flipAnimeCoroutine != null)
        {
            StopCoroutine(flipAnimeCoroutine);
        }
    }
    WaitForSeconds animeSpeed = new WaitForSeconds(0.8f);
    void startAnime()
    {
        // Starting again without stopAnime would leave the earlier flip coroutine running, because
        // only the latest handle is stored.
        flipAnimeCoroutine = StartCoroutine(_startAnime());
    }
    IEnumerator _startAnime()
    {
        while (true)
        {
            yield return animeSpeed;
            render.flipX = !render.flipX;
        }

    }

    Coroutine outOfScreenDestroyCharaCoroutine;
    public void outOfScreenDestroyChara()
    {
        if (outOfScreenDestroyCharaCoroutine != null)
        {
            StopCoroutine(outOfScreenDestroyCharaCoroutine);
        }
        outOfScreenDestroyCharaCoroutine = StartCoroutine(_outOfScreenDestroyChara());
    }
    IEnumerator _outOfScreenDestroyChara()
    {
        var margin = 0.4f;
        var negativeMargin = -margin;
        // The viewport runs from 0 to 1, so with a 0.4 margin the character counts as gone at x or
        // y <= -0.4 or >= 1.4; for example, viewport x = 1.5 fires.
        var positiveMargin = 1f + margin;
        var waitTime = new WaitForSeconds(2);
        while (true)
        {
            yield return waitTime;
            Vector3 positionInScreen = Camera.main.WorldToViewportPoint(this.transform.position);
            positionInScreen.z = this.transform.position.z;


            if (positionInScreen.x <= negativeMargin ||
                positionInScreen.x >= positiveMargin ||
                positionInScreen.y <= negativeMargin ||
                positionInScreen.y >= positiveMargin)
            {
                finishMoveEvent.Invoke();
                yield break;

            }
        }
    }

    public void destroyChara()
    {
        stopMove();
        render.sprite = null;
        iconRender.sprite = null;
        clearNextPosition();
        if (outOfScreenDestroyCharaCoroutine != null)
        {
            StopCoroutine(outOfScreenDestroyCharaCoroutine);
        }

        // Turning the object off runs OnDisable, which takes myUpdate off the shared event; init
        // afterwards puts back the Dynamic body and the "under" layers for the next use.
        this.gameObject.SetActive(false);
        init();
    }


}
