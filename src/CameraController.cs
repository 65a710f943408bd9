using System;
using System.Collections;
using com.veldefen.input;
using UnityEngine;
using VeldeFen.GolfClubWasteland.Commons;

/// <summary>
/// The main camera during play: pans from the hole to the ball when a level starts, follows the ball
/// in flight, takes the player's pans, zooms and flings, and keeps its view inside the current
/// level's bounds. Screen-pixel moves are turned into world units at the current zoom.
/// </summary>
public class CameraController : MonoBehaviour, ICameraInput
{
    private const float MIN_SIZE = 2f;
    private const float MENU_SWITCH_TIME = 1f;
    private const float PAN_TIME = 2f;
    private const float RETURN_TIME = 0.6f;
    /// <summary>
    /// How fast the view catches up with the flying ball (part of the gap closed per second).
    /// </summary>
    private const float FOLLOW_SHARPNESS = 5f;
    /// <summary>
    /// Flings lose this part of their speed per second and stop below 1 pixel per second.
    /// </summary>
    private const float FLING_DAMPING = 4f;
    /// <summary>
    /// The ball counts as shown when it is at least this part of the view away from every edge.
    /// </summary>
    private const float SHOW_BALL_MARGIN = 0.15f;

    private Camera cam;
    private float defaultSize;
    private SceneController level;
    private TheBall ball;
    private bool following;
    private bool ballWasMoving;
    private Vector2 moveVelocity;
    private float zoomVelocity;
    private Coroutine moving;

    private float UnitsPerPixel => cam.orthographicSize * 2f / Screen.height;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        defaultSize = cam.orthographicSize;
    }

    private void LateUpdate()
    {
        if (level == null)
        {
            return;
        }
        var dt = Time.deltaTime;
        if (ball.isMoving && !ballWasMoving)
        {
            following = true;
        }
        ballWasMoving = ball.isMoving;
        if (following)
        {
            SetPosition(Vector3.Lerp(transform.position, ball.transform.position, Mathf.Clamp01(FOLLOW_SHARPNESS * dt)));
        }
        if (moveVelocity.sqrMagnitude > 0f)
        {
            Move(moveVelocity * dt);
            moveVelocity *= Mathf.Max(0f, 1f - FLING_DAMPING * dt);
            if (moveVelocity.sqrMagnitude < 1f)
            {
                moveVelocity = Vector2.zero;
            }
        }
        if (zoomVelocity != 0f)
        {
            Zoom(zoomVelocity * dt);
            zoomVelocity *= Mathf.Max(0f, 1f - FLING_DAMPING * dt);
            if (Mathf.Abs(zoomVelocity) < 1f)
            {
                zoomVelocity = 0f;
            }
        }
    }

    #region Level flow

    /// <summary>
    /// A new level starts at its hole, from where PanCamOnScene shows the ball.
    /// </summary>
    public void InitializeStartingPositions(Vector3 start)
    {
        level = FindObjectOfType<SceneController>();
        ball = level.GetBallTesting();
        ResetCameraState();
        SetPosition(start);
    }

    /// <summary>
    /// A level finished before starts at the ball, with no pan.
    /// </summary>
    public void InitializeStartingPositionsAlreadyFinished(Vector3 start)
    {
        InitializeStartingPositions(start);
    }

    /// <summary>
    /// Runs the menu transition: each frame for about a second of unscaled time onFrame gets the
    /// eased part still to go, 1 down to 0, then onDone.
    /// </summary>
    public void MenuSwitchCamera(Action<float> onFrame, Action onDone)
    {
        StartCoroutine(MenuSwitch(onFrame, onDone));
    }

    private IEnumerator MenuSwitch(Action<float> onFrame, Action onDone)
    {
        var startTime = Time.unscaledTime;
        float progress;
        while ((progress = (Time.unscaledTime - startTime) / MENU_SWITCH_TIME) < 1f)
        {
            onFrame(1f - CommonConstants.SMOOTH_ANIMATION_CURVE.Evaluate(progress));
            yield return null;
        }
        onFrame(0f);
        onDone();
    }

    public void PanCamOnScene(Action onDone)
    {
        MoveTo(ball.transform.position, defaultSize, PAN_TIME, onDone);
    }

    public void ResetCameraState()
    {
        if (moving != null)
        {
            StopCoroutine(moving);
            moving = null;
        }
        following = false;
        ballWasMoving = false;
        CancelAnyFreeMovement();
        cam.orthographicSize = defaultSize;
        SetPosition(ball.transform.position);
    }

    public void StopFollowing()
    {
        following = false;
    }

    #endregion

    #region ICameraInput

    public void Zoom(float value)
    {
        var size = level.UpperRightLimit - level.LowerLeftLimit;
        var maxSize = Mathf.Max(MIN_SIZE, Mathf.Min(size.y / 2f, size.x / 2f / cam.aspect));
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize - value * UnitsPerPixel, MIN_SIZE, maxSize);
        SetPosition(transform.position);
    }

    /// <summary>
    /// Drags the scene with the pointer: the camera moves against the delta.
    /// </summary>
    public void Move(Vector2 delta)
    {
        following = false;
        SetPosition(transform.position - (Vector3)(delta * UnitsPerPixel));
    }

    public void MoveAndZoom(Vector2 deltaPosition, float deltaMagnitude)
    {
        Move(deltaPosition);
        Zoom(deltaMagnitude);
    }

    public void SwipeZoom(float delta, float time)
    {
        if (time > 0f)
        {
            zoomVelocity = delta / time;
        }
    }

    public void SwipeMove(Vector2 delta, float time)
    {
        if (time > 0f)
        {
            moveVelocity = delta / time;
        }
    }

    public void ShowBallForShot(Action onShown)
    {
        CancelAnyFreeMovement();
        var offset = ball.transform.position - transform.position;
        var halfHeight = cam.orthographicSize * (1f - 2f * SHOW_BALL_MARGIN);
        if (Mathf.Abs(offset.x) < halfHeight * cam.aspect && Mathf.Abs(offset.y) < halfHeight)
        {
            onShown();
        }
        else
        {
            MoveTo(ball.transform.position, cam.orthographicSize, RETURN_TIME, onShown);
        }
    }

    public bool CancelAnyFreeMovement()
    {
        var wasMoving = moveVelocity.sqrMagnitude > 0f || zoomVelocity != 0f;
        moveVelocity = Vector2.zero;
        zoomVelocity = 0f;
        return wasMoving;
    }

    public void SetCameraToInitialPositionDebug()
    {
        ResetCameraState();
    }

    /// <summary>
    /// Glides back to the ball at the default zoom; onDone may be null.
    /// </summary>
    public void ReturnToBestPosition(Action onDone)
    {
        MoveTo(ball.transform.position, defaultSize, RETURN_TIME, onDone);
    }

    #endregion

    private void MoveTo(Vector3 target, float size, float time, Action onDone)
    {
        following = false;
        if (moving != null)
        {
            StopCoroutine(moving);
        }
        moving = StartCoroutine(Glide(target, size, time, onDone));
    }

    private IEnumerator Glide(Vector3 target, float size, float time, Action onDone)
    {
        var from = transform.position;
        var fromSize = cam.orthographicSize;
        for (var t = 0f; t < time; t += Time.deltaTime)
        {
            var k = CommonConstants.SMOOTH_ANIMATION_CURVE.Evaluate(t / time);
            cam.orthographicSize = Mathf.Lerp(fromSize, size, k);
            SetPosition(Vector3.Lerp(from, target, k));
            yield return null;
        }
        cam.orthographicSize = size;
        SetPosition(target);
        moving = null;
        onDone?.Invoke();
    }

    /// <summary>
    /// Places the camera, keeping its z and its view inside the level's bounds (centred on an axis
    /// where the view is larger than the level).
    /// </summary>
    private void SetPosition(Vector3 position)
    {
        var lowerLeft = level.LowerLeftLimit;
        var upperRight = level.UpperRightLimit;
        var halfHeight = cam.orthographicSize;
        var halfWidth = halfHeight * cam.aspect;
        transform.position = new Vector3(
            ClampAxis(position.x, lowerLeft.x + halfWidth, upperRight.x - halfWidth),
            ClampAxis(position.y, lowerLeft.y + halfHeight, upperRight.y - halfHeight),
            transform.position.z);
    }

    private static float ClampAxis(float value, float min, float max)
    {
        return min > max ? (min + max) / 2f : Mathf.Clamp(value, min, max);
    }
}
