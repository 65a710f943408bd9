/// <summary>
/// The targets that SocialPlatforms.GetPlatform matches against each entry's target field.
/// </summary>
public enum SocialPlatformTarget
{
    None,
    Steam,
    EpicGames
}
