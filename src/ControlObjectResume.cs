/*
 * Abstract base for resettable control objects that are tested against the ball's collider and
 * position, and whose action receives the ball itself. Completion goes through the one callback
 * stored by SetCallbacks, which ControlFinished invokes only if it is set; Awake caches the
 * scene's ZuckoController.
 */
using System;
using VeldeFen.Debug;
using UnityEngine;

public abstract class ControlObjectResume : ResetableGameObject
{
    private   Action    controlResumeCallback;
    protected ZuckoController zucko;

    public abstract bool IsControlObjectTriggered(Collider2D ballCollider, Vector2 ballPosition);

    public abstract void ExecuteControl(TheBall ball);
    
    private void Awake()
    {
        zucko = FindObjectOfType<ZuckoController>();      
    }

    public void SetCallbacks(Action controlResumeCallback)
    {
        this.controlResumeCallback = controlResumeCallback;
    }

    public override void ResetState()
    {
        Log.D("ResetState default implementation for ControlObjectResume");
    }

    protected void ControlFinished()
    {
        controlResumeCallback?.Invoke();
    }
}
