/*
 * Abstract base for hazards that test whether the ball set them off, run their effect, and later
 * report completion through one callback registered with SetCallbacks. HazardFinished invokes it
 * only if it is set.
 */
using System;
using UnityEngine;

public abstract class DelayedHazard : MonoBehaviour {
    private Action hazardFinishedCallback;

    public abstract bool IsHazardTriggered(Collider2D ballCollider, Vector2 ballPosition);
    
    public abstract void ExecuteHazard(ZuckoController player, TheBall ball);
    
    public void SetCallbacks(Action hazardFinishedCallback)
    {
        this.hazardFinishedCallback = hazardFinishedCallback;
    }
    
    protected void HazardFinished()
    {
        hazardFinishedCallback?.Invoke();
    }
}
