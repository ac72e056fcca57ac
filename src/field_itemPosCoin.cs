/*
 * Moves a coin that, after moveToPos, flies toward the score display each frame and hides when it
 * gets close. Movement runs from the myUpdate event of gameManager, which Awake subscribes to,
 * rather than from Update.
 */
using UnityEngine;

public class field_itemPosCoin : MonoBehaviour
{
    public bool isMove { get; private set; }
    Vector2 scorePos;
    void Awake()
    {
        gameManager.instance.myUpdate.AddListener(myUpdate);
        isMove = false;
    }

    //スコアの場所に移動する
    public void moveToPos(Vector2 _scorePos)
    {
        scorePos = _scorePos;
        isMove = true;
    }

    void myUpdate()
    {
        if (!isMove) return;

        // The score position is a viewport point nudged left and up, then turned into a world
        // point with 0.3 added to x.
        var changeScorePos = objectToRectPosition(new Vector3(scorePos.x - 0.05f, scorePos.y + 0.05f, 0));

        float distance = Vector2.Distance(transform.position, changeScorePos);

        // Within 1 world unit the coin is deactivated. The move below still runs for that last
        // frame.
        if (distance < 1)
        {
            gameObject.SetActive(false);
            isMove = false;
        }

        float rad = Mathf.Atan2(changeScorePos.y - transform.position.y, changeScorePos.x - transform.position.x);

        // Moves at 35 units per second along the angle toward the target.
        transform.Translate(Time.deltaTime * 35f * Mathf.Cos(rad),
                               Time.deltaTime * 35f * Mathf.Sin(rad),
                               0);
    }

    Vector3 objectToRectPosition(Vector3 WorldObject)
    {
        //Viewport座標をWorld座標に変換
        Vector3 changePos = Camera.main.ViewportToWorldPoint(WorldObject);

        return new Vector3(changePos.x + 0.3f, changePos.y, 0);
    }
}
