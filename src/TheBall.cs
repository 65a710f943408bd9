using System;
using FMODUnity;
using UnityEngine;

/// <summary>
/// The golf ball: launched by the golfer's shot, it reports the start of the shot and its stop
/// (slow for a while, or asleep) and keeps the spot the shot started from, where hazards put it
/// back.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class TheBall : MonoBehaviour
{
    private const string EXPLODE = "event:/Props/Ball_Explode";
    /// <summary>
    /// Below this speed (units per second) the ball counts as slow; slow for STOP_TIME seconds it
    /// has stopped.
    /// </summary>
    private const float STOP_SPEED = 0.1f;
    private const float STOP_TIME = 0.5f;
    /// <summary>
    /// A shot out of sand keeps this part of its speed.
    /// </summary>
    private const float SAND_SHOT_FACTOR = 0.5f;
    private const float RANDOM_HIT_SPEED = 8f;
    /// <summary>
    /// Rolling over the hole slower than this nearly dropped in: extra unlucky.
    /// </summary>
    private const float EXTRA_UNLUCKY_SPEED = 1.5f;

    public Action onShotCallback;
    public Action onStopCallback;

    [Tooltip("Speed of a full-power shot, in units per second.")]
    [SerializeField]
    private float maxShotSpeed = 20f;
    [SerializeField]
    private Collider2D hole;
    [SerializeField]
    private GameObject explosion;

    private Rigidbody2D body;
    private Renderer ballRenderer;
    private SurfaceType surface;
    private Vector3 startPosition;
    private Vector3 lastPosition;
    private float slowTime;

    public bool isMoving { get; private set; }
    public bool isLuckyShot { get; private set; }
    /// <summary>
    /// Set when the ball rolled over the hole during the shot without dropping in.
    /// </summary>
    public bool isUnLuckyShot { get; private set; }
    public bool IsExtraUnlucky { get; private set; }
    public bool IsOnSand => surface == SurfaceType.Sand;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        ballRenderer = GetComponent<Renderer>();
    }

    private void Start()
    {
        startPosition = lastPosition = transform.position;
    }

    private void Update()
    {
        if (!isMoving)
        {
            return;
        }
        slowTime = body.velocity.magnitude < STOP_SPEED ? slowTime + Time.deltaTime : 0f;
        if (slowTime >= STOP_TIME || body.IsSleeping())
        {
            Stop();
            onStopCallback?.Invoke();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (isMoving && other == hole)
        {
            isUnLuckyShot = true;
            IsExtraUnlucky = body.velocity.magnitude < EXTRA_UNLUCKY_SPEED;
        }
    }

    /// <summary>
    /// Launches the ball along the aim (length 0..1 is the power) and starts a new shot.
    /// </summary>
    public void Shoot(Vector2 aim)
    {
        lastPosition = transform.position;
        isLuckyShot = isUnLuckyShot = IsExtraUnlucky = false;
        Launch(aim * maxShotSpeed * (IsOnSand ? SAND_SHOT_FACTOR : 1f));
        onShotCallback?.Invoke();
    }

    /// <summary>
    /// Knocks the ball on from the given spot in a random upward direction, as part of the
    /// current shot.
    /// </summary>
    public void HitBallRandom(Vector3 from)
    {
        transform.position = from;
        Launch(new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.5f, 1f)).normalized * RANDOM_HIT_SPEED);
    }

    private void Launch(Vector2 velocity)
    {
        body.WakeUp();
        body.velocity = velocity;
        slowTime = 0f;
        isMoving = true;
    }

    private void Stop()
    {
        isMoving = false;
        slowTime = 0f;
        body.velocity = Vector2.zero;
        body.angularVelocity = 0f;
    }

    public void ResetToStart()
    {
        Stop();
        transform.position = lastPosition = startPosition;
        isLuckyShot = isUnLuckyShot = IsExtraUnlucky = false;
        surface = SurfaceType.Normal;
    }

    public void ResetToLast()
    {
        Stop();
        transform.position = lastPosition;
    }

    public void SetSurface(SurfaceType surfaceType)
    {
        surface = surfaceType;
    }

    public Vector3 GetLastPosition()
    {
        return lastPosition;
    }

    public Vector2 GetVelocity()
    {
        return body.velocity;
    }

    public void SetLuckyShot()
    {
        isLuckyShot = true;
    }

    public void HideBall()
    {
        SetVisible(false);
    }

    public void ShowBall()
    {
        SetVisible(true);
    }

    private void SetVisible(bool visible)
    {
        ballRenderer.enabled = visible;
        body.simulated = visible;
    }

    public void PlayExplodeSound()
    {
        var instance = RuntimeManager.CreateInstance(EXPLODE);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
    }

    public void TriggerExplosion()
    {
        explosion.transform.position = transform.position;
        explosion.SetActive(true);
    }

    public void DisableExplosion()
    {
        explosion.SetActive(false);
    }
}
