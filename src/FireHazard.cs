/*
 * A hazard that triggers when the ball's collider touches this object's own collider, which Start
 * caches. Running it reports completion at once and has no other effect.
 */
using UnityEngine;

public class FireHazard : DelayedHazard {
    private Collider2D hazardCollider;
    
    // Start is called before the first frame update
    private void Start() 
    {
        hazardCollider = GetComponent<Collider2D>();
    }
    
    public override bool IsHazardTriggered(Collider2D col, Vector2 ballPosition) 
    {        
        return col.IsTouching(hazardCollider);
    }

    public override void ExecuteHazard(ZuckoController player, TheBall ball)
    {
        HazardFinished();
    }
}
