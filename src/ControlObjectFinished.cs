/*
 * Abstract base for resettable objects that, once a collider triggers them, run a control action
 * and then report completion through one callback stored by SetCallbacks. Subclasses decide the
 * trigger and the action and call ControlFinished when done, and Awake caches the scene's
 * ZuckoController for them.
 */
using System;
using VeldeFen.Debug;
using UnityEngine;

public abstract class ControlObjectFinished : ResetableGameObject
{
    private   Action    controlFinishedCallback;
    protected ZuckoController zucko;

    public abstract bool IsControlObjectTriggered(Collider2D col);
    public abstract void ExecuteControl();

    private void Awake()
    {
        zucko = FindObjectOfType<ZuckoController>();    
    }

    public void SetCallbacks(Action controlFinishedCallback)
    {
        this.controlFinishedCallback = controlFinishedCallback;
    }

    public override void ResetState()
    {
        Log.D("ResetState default implementation for ControlObjectFinished");
    }

    protected void ControlFinished()
    {
        controlFinishedCallback?.Invoke();
    }
}
