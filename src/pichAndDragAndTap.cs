/*
 * Orthographic camera control that runs from gameManager's per-frame event. Two fingers zoom by
 * changing orthographicSize, one finger drags the view, and both keep the camera inside moveArea.
 * setMoveAndMaxZoom swaps the bounds and zoom cap and re-clamps at once.
 */
using UnityEngine;

/// <summary>
/// 2本指で拡縮、1本指でカメラを動かす
/// </summary>
public class pichAndDragAndTap : MonoBehaviour
{
    [SerializeField]
    protected Camera cam;
    [SerializeField]
    protected float maxZoom = 5f;
    [SerializeField]
    protected float minZoom = 3f;
    /// <summary> 0:left,1:top,2:right,3:bottom </summary>
    [SerializeField]
    protected float[] moveArea = new float[4];

    protected Vector2 offset;

    protected virtual void Awake()
    {
        gameManager.instance.myUpdate.AddListener(myUpdate);
    }

    /// <summary> 移動制限と最大ズームを変える </summary>
    public void setMoveAndMaxZoom(float[] area, float zoom)
    {
        moveArea = area;
        maxZoom = zoom;
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, minZoom, maxZoom);
        clampCamera();
    }

    protected virtual void myUpdate()
    {
        if (Input.touchCount == 2)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            float before = Vector2.Distance(touch0.position - touch0.deltaPosition, touch1.position - touch1.deltaPosition);
            float now = Vector2.Distance(touch0.position, touch1.position);
            // Spreading the fingers apart lowers orthographicSize to zoom in: 100 pixels of extra
            // spread lowers it by 1, clamped between minZoom and maxZoom.
            cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - (now - before) * 0.01f, minZoom, maxZoom);
            clampCamera();
        }
        else if (Input.touchCount == 1)
        {
            Touch touch0 = Input.GetTouch(0);
            if (touch0.phase == TouchPhase.Began)
            {
                // The world point under the finger when the touch begins stays the anchor for the
                // whole drag.
                offset = cam.ScreenToWorldPoint(touch0.position);
            }
            else if (touch0.phase == TouchPhase.Moved)
            {
                Vector2 now = cam.ScreenToWorldPoint(touch0.position);
                // Moving the camera by the anchor minus the current world point keeps the same
                // world spot under the finger.
                cam.transform.position += (Vector3)(offset - now);
                clampCamera();
            }
        }
    }

    private void clampCamera()
    {
        Vector3 pos = cam.transform.position;
        pos.x = Mathf.Clamp(pos.x, moveArea[0], moveArea[2]);
        // For y, bottom (index 3) is the minimum and top (index 1) is the maximum.
        pos.y = Mathf.Clamp(pos.y, moveArea[3], moveArea[1]);
        cam.transform.position = pos;
    }
}
