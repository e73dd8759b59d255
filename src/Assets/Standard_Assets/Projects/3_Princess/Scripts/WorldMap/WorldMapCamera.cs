/*
 * Makes the world map camera follow a cursor transform while keeping it inside fixed bounds. Each
 * frame UpdateDelta measures how far the cursor lies past any limit. Update then aims the camera
 * at the cursor shifted back by that amount and eases toward it using RGMath.Zeno scaled by frame
 * time. SetCursor and ResetCursor change which transform is followed, and SetPosition jumps
 * straight to a clamped point.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class WorldMapCamera : MonoBehaviour
{
    /// <summary>
    /// Bounds on the camera's local position: y from -570 to 570 and x from 0 to 5055.
    /// </summary>
    public const float UP_POSITION_LIMIT = 570f;
    public const float DOWN_POSITION_LIMIT = -570f;
    public const float LEFT_POSITION_LIMIT = 0f;
    public const float RIGHT_POSITION_LIMIT = 5055f;

    public static WorldMapCamera Instance;

    public Transform Cursor;
    public Transform DefaultCursor;

    /// <summary>
    /// Offset that UpdateDelta rewrites every frame; added to the cursor position, it gives the
    /// clamped camera target.
    /// </summary>
    private Vector3 delta;
    private Vector3 destination;
    private bool move;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        bool isUpdateDelta = UpdateDelta();
        Vector3 posCursor = Cursor.localPosition + delta;
        // The camera moves while the cursor is at or past a limit, or when the target is more than
        // 5 units away on either axis. Smaller gaps inside the bounds leave the camera still.
        if (isUpdateDelta || Math.Abs(posCursor.x - transform.localPosition.x) > 5f || Math.Abs(posCursor.y - transform.localPosition.y) > 5f)
        {
            move = true;
            destination = new Vector3(posCursor.x, posCursor.y, transform.localPosition.z);
        }
        else
            move = false;

        if (move)
        {
            transform.localPosition += RGMath.Zeno(transform.localPosition, destination, 0.5f) * Time.deltaTime;
            if (Math.Abs(transform.localPosition.x - destination.x) < 2f)
                move = false;
        }
    }

    private bool UpdateDelta()
    {
        float deltaX = 0f;
        float deltaY = 0f;
        bool hasChanged = false;
        // The offset pulls the cursor position back onto the limit. A cursor at y = 700 gives
        // deltaY = -700 + 570 = -130, so the target y is 570. A cursor exactly on a limit still
        // counts as changed, with a zero offset.
        if (Cursor.localPosition.y >= UP_POSITION_LIMIT)
        {
            deltaY = -Cursor.localPosition.y + UP_POSITION_LIMIT;
            hasChanged = true;
        }

        else if (Cursor.localPosition.y <= DOWN_POSITION_LIMIT)
        {
            deltaY = -Cursor.localPosition.y + DOWN_POSITION_LIMIT;
            hasChanged = true;
        }

        if (Cursor.localPosition.x >= RIGHT_POSITION_LIMIT)
        {
            deltaX = -Cursor.localPosition.x + RIGHT_POSITION_LIMIT;
            hasChanged = true;
        }

        else if (Cursor.localPosition.x <= LEFT_POSITION_LIMIT)
        {
            deltaX = -Cursor.localPosition.x + LEFT_POSITION_LIMIT;
            hasChanged = true;
        }

        delta = new Vector3(deltaX, deltaY);

        return hasChanged;
    }

    public void SetCursor(Transform nextStage)
    {
        // Update reads Cursor every frame, so the transform passed in must not be null.
        Cursor = nextStage;
    }

    public void ResetCursor()
    {
        Cursor = DefaultCursor;
    }

    public void SetPosition(float x, float y)
    {
        float deltaX = 0f;
        float deltaY = 0f;
        if (y >= UP_POSITION_LIMIT)
            deltaY = -y + UP_POSITION_LIMIT;
        else if (y <= DOWN_POSITION_LIMIT)
            deltaY = -y + DOWN_POSITION_LIMIT;

        if (x >= RIGHT_POSITION_LIMIT)
            deltaX = -x + RIGHT_POSITION_LIMIT;
        else if (x <= LEFT_POSITION_LIMIT)
            deltaX = -x + LEFT_POSITION_LIMIT;

        // Uses the same clamp as UpdateDelta but applies it at once, without easing. For example x
        // = -100 gives deltaX = 100 and a camera x of 0.
        Vector3 calculatedPosition = new Vector3(x + deltaX, y + deltaY, transform.localPosition.z);
        transform.localPosition = calculatedPosition;
    }
}
