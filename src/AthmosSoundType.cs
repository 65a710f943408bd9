/// <summary>
/// The background atmosphere a level plays.
/// </summary>
public enum AthmosSoundType
{
    None
}
