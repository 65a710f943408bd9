using System;
using FMODUnity;
using UnityEngine;

/// <summary>
/// A glass pane that breaks on the ball's first hit and then lets the ball through, until the level
/// is reset.
/// </summary>
public class GlassController : ResetableGameObject
{
    private const string GLASS_BREAK = "event:/Props/Glass_Break";

    public event Action glassBroken;

    public bool broken { get; private set; }

    private Collider2D paneCollider;

    private void Awake()
    {
        paneCollider = GetComponent<Collider2D>();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (broken || !other.gameObject.CompareTag("Ball"))
        {
            return;
        }
        broken = true;
        paneCollider.enabled = false;
        var instance = RuntimeManager.CreateInstance(GLASS_BREAK);
        instance.set3DAttributes(RuntimeUtils.To3DAttributes(transform));
        instance.start();
        instance.release();
        glassBroken?.Invoke();
    }

    public override void ResetState()
    {
        broken = false;
        paneCollider.enabled = true;
    }
}
