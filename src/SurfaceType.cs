/// <summary>
/// What the ball rests on; sand weakens the next shot.
/// </summary>
public enum SurfaceType
{
    Normal,
    Sand
}
