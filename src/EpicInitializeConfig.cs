/// <summary>
/// Holds launch-argument values read by EpicGamesPlatform.GetArgs; any flag that was not passed
/// stays null.
/// </summary>
public class EpicInitializeConfig {
    public string authLogin;
    public string authPassword;
    public string authType;
    public string epicAppId;
    public string epicEnv;
    public string epicUserName;
    public string epicUserId;
    public string epicLocale;
}
