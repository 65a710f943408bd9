using UnityEngine;

/// <summary>
/// A basket that catches the ball: when the ball comes to rest inside its area, the golfer walks to
/// the stand point beside it and the stroke ends there.
/// </summary>
public class BallCatcher : ControlObjectFinished
{
    [SerializeField]
    private BoxCollider2D catchArea;
    [SerializeField]
    private Transform standPoint;

    public override bool IsControlObjectTriggered(Collider2D col)
    {
        return catchArea.OverlapPoint(col.bounds.center);
    }

    public override void ExecuteControl()
    {
        zucko.MoveZuckoTo(standPoint.position, ControlFinished, null, true);
    }
}
