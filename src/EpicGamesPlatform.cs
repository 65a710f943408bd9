/*
 * Implements ISocialPlatform on top of Epic Online Services. Awake reads launch arguments,
 * initializes the SDK, creates the platform and starts an Auth login. OnLogin passes the resulting
 * token into a Connect login and creates a Connect user when none is linked; the product user ID
 * that results is what UnlockUserAchievement needs. SDK callbacks are delivered only from
 * platformInterface.Tick, which Update calls at a fixed interval, so the login chain and unlock
 * results advance only while this component updates. hasInitialized, achievementsInterface and
 * userID hold back unlock requests until each stage has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Epic.OnlineServices;
using Epic.OnlineServices.Achievements;
using Epic.OnlineServices.Auth;
using Epic.OnlineServices.Connect;
using Epic.OnlineServices.Logging;
using Epic.OnlineServices.Platform;
using VeldeFen.Debug;
using LogLevel = Epic.OnlineServices.Logging.LogLevel;

public class EpicGamesPlatform : ISocialPlatform {
    public string m_ProductVersion = "1.0";

    private string m_ProductName = "Golf Club Wasteland";
    private string m_ProductId = "YOUR_EOS_PRODUCT_ID";
    private string m_ClientId = "YOUR_EOS_CLIENT_ID";
    private string m_ClientSecret = "YOUR_EOS_CLIENT_SECRET";
    private string m_SandboxId = "YOUR_EOS_SANDBOX_ID";
    private string m_DeploymentId = "YOUR_EOS_DEPLOYMENT_ID";

    /// <summary>
    /// These fields are public, so Unity serializes them; when no -AUTH_TYPE argument is given,
    /// they are sent to the Auth login as they stand.
    /// </summary>
    public string loginCredentialId;
    public string loginCredentialToken;
    /// <summary>
    /// Exchange code is the credential type whether or not GetInitializeConfig runs.
    /// </summary>
    private LoginCredentialType loginCredentialType = LoginCredentialType.ExchangeCode;
    private const float c_PlatformTickInterval = 0.1f;
    private float m_PlatformTickTimer = 0.0f;

    private bool hasInitialized = false;

    private PlatformInterface platformInterface;
    private AuthInterface authInterface;
    private AchievementsInterface achievementsInterface;
    private ConnectInterface m_connectInterface;
    /// <summary>
    /// Product user ID from the Connect login or the CreateUser callback; it stays null until one
    /// of them succeeds.
    /// </summary>
    private ProductUserId userID;
    private EpicInitializeConfig config;
    /// <summary>
    /// Returns a new empty list on each call.
    /// </summary>
    public override List<AchievementManager.AchievementID> GetUnlockAchievements() {
        return new List<AchievementManager.AchievementID>();
    }

    public override bool UnlockAchievement(AchievementManager.AchievementID achievementID) {

        // The request is sent without waiting for a result, so false is returned on both paths;
        // the outcome is only logged later in OnUnlockAchievement.
        if (!hasInitialized) {
            return false;
        }

        UnlockUserAchievement(achievementID);
        return false;
    }

    public override string GetAchievementID(AchievementManager.AchievementID achievementID) {
        return "";
    }

    private void Awake() {
        // GetArgs always returns a new object, so this branch depends only on whether -AUTH_TYPE
        // was passed on the command line.
        config = GetArgs();
        if (config != null && !String.IsNullOrEmpty(config.authType)) {
            hasInitialized = GetInitializeConfig(config);
        }
        else {
            hasInitialized = Initialize();
        }


        if (hasInitialized) {
            UnityEngine.Debug.Log("Trying to login!");
            Login();
        }
    }

    private void Update() {
        // Required tick to pump callbacks responses and invoke notifications on the thread that calls Update.
        // This Platform library was configured to not make calls on additional threads--all callbacks are invoked during a call to Tick.
        if (platformInterface != null) {
            // Time builds up until 0.1 s has passed; at 60 fps (about 0.0167 s per frame), Tick
            // runs roughly every sixth frame. Resetting the timer to 0 instead of subtracting
            // drops any overshoot.
            m_PlatformTickTimer += UnityEngine.Time.deltaTime;
            if (m_PlatformTickTimer >= c_PlatformTickInterval) {
                m_PlatformTickTimer = 0.0f;
                platformInterface.Tick();
            }
        }
    }

    public bool GetInitializeConfig(EpicInitializeConfig config) {
        if (config == null) {
            return false;
        }

        // Only the exact lowercase value exchangecode changes settings: it moves the
        // -AUTH_PASSWORD value into the token and clears the ID. Any other value keeps the
        // defaults and still initializes.
        switch (config.authType) {
            case "exchangecode":
                loginCredentialType = LoginCredentialType.ExchangeCode;
                loginCredentialToken = config.authPassword;
                loginCredentialId = "";
                break;
        }

        return Initialize();
    }

    private bool Initialize() {
        // In the initialization of the game, a developer should set up the platform wrapper sdk.
        // For our simplest case, only a few Option parameters are required to get up and running.
        // Other option fields are optional.

        Result initializeResult = PlatformInterface.Initialize(new InitializeOptions() {
            ProductName = this.m_ProductName,
            ProductVersion = this.m_ProductVersion
        });

        // If editor, wrapper can return AlreadyConfigured since the wrapper is initialized when loaded not only via game init.
        bool isEditorAlreadyConfigured = Application.isEditor && initializeResult == Result.AlreadyConfigured;
        // In the editor AlreadyConfigured counts as success and setup continues; in a build it
        // returns false without creating the platform, so Update never ticks and Login does
        // not run.
        if (initializeResult != Result.Success && !isEditorAlreadyConfigured) {
            if (initializeResult == Result.AlreadyConfigured) {
                UnityEngine.Debug.Log("Already initialize platform");
                return false;
            }

            UnityEngine.Debug.LogError("Failed to initialize platform: " + initializeResult);

            return false;
        }

        // SetLogLevel can be called anytime
        LoggingInterface.SetLogLevel(LogCategory.AllCategories, LogLevel.Verbose);

        // SetCallback can be called anytime too
        LoggingInterface.SetCallback(delegate (LogMessage logMessage) {
            UnityEngine.Debug.Log(logMessage.Message);
        });

        // Next, create the platform. This is your core interface for accessing all of
        // Epic Online Services features.
        var options = new Options() {
            ProductId = this.m_ProductId,
            SandboxId = this.m_SandboxId,
            DeploymentId = this.m_DeploymentId,
            ClientCredentials = new ClientCredentials() {
                ClientId = this.m_ClientId,
                ClientSecret = this.m_ClientSecret
            }
        };

        // Create the platform interface
        this.platformInterface = PlatformInterface.Create(options);
        if (this.platformInterface == null) {
            UnityEngine.Debug.LogError("Failed to create platform");
            return false;
        }

        // Get Connect Interface
        this.m_connectInterface = this.platformInterface.GetConnectInterface();
        // A missing Connect interface is only logged, and Initialize still reports success;
        // OnLogin fetches the interface again for its own use.
        if (this.m_connectInterface == null) {
            UnityEngine.Debug.LogError("Failed to get connect interface");
        }

        return true;
    }

    private void Login() {
        // Login runs only after Initialize returned true, so platformInterface is set here.
        this.authInterface = this.platformInterface.GetAuthInterface();
        if (this.authInterface == null) {
            UnityEngine.Debug.LogError("Failed to get auth interface");
            return;
        }

        Epic.OnlineServices.Auth.LoginOptions loginOptions = new Epic.OnlineServices.Auth.LoginOptions() {
            Credentials = new Epic.OnlineServices.Auth.Credentials() {
                Type = loginCredentialType,
                Id = loginCredentialId,
                Token = loginCredentialToken
            },

            ScopeFlags = AuthScopeFlags.BasicProfile
        };

        // OnLogin is invoked from a later Tick, not inside this call.
        this.authInterface.Login(loginOptions, null, OnLogin);
    }

    private void OnLogin(Epic.OnlineServices.Auth.LoginCallbackInfo loginCallbackInfo) {
        if (loginCallbackInfo.ResultCode == Result.Success) {
            ConnectInterface connectInterface = platformInterface.GetConnectInterface();
            achievementsInterface = platformInterface.GetAchievementsInterface();


            var localUserAccountId = loginCallbackInfo.LocalUserId;

            var tokenOptions = new CopyUserAuthTokenOptions();
            Token authToken = null;
            // Connect accepts the Auth session's access token as an Epic external credential; if
            // the token cannot be copied, the chain stops here and no product user ID is ever set.
            var resultCode = authInterface.CopyUserAuthToken(tokenOptions, localUserAccountId, ref authToken);
            if (resultCode != Result.Success) {
                UnityEngine.Debug.Log("<color=red>---- Error Getting Token</color>");
                UnityEngine.Debug.Log("Error > " + resultCode);
                return;
            }

            Epic.OnlineServices.Connect.Credentials connectCredentials = new Epic.OnlineServices.Connect.Credentials() {
                Token = authToken.AccessToken,
                Type = ExternalCredentialType.Epic
            };

            Epic.OnlineServices.Connect.LoginOptions connectLoginOptions = new Epic.OnlineServices.Connect.LoginOptions();
            connectLoginOptions.Credentials = connectCredentials;
            connectLoginOptions.UserLoginInfo = null;

            // Three outcomes: success stores the product user ID; InvalidUser means the Epic
            // account has no product user yet, so its continuance token is used to create one; any
            // other code is only logged.
            connectInterface.Login(connectLoginOptions, loginCallbackInfo.ClientData, data => {
                if (data.ResultCode == Result.Success) {
                    userID = data.LocalUserId;
                }
                else if (data.ResultCode == Result.InvalidUser) {
                    CreateUserOptions createUserOptions = new CreateUserOptions() {
                        ContinuanceToken = data.ContinuanceToken
                    };
                    connectInterface.CreateUser(createUserOptions, null,
                        createUserResult => {
                            if (createUserResult.ResultCode == Result.Success) {
                                userID = createUserResult.LocalUserId;
                            }
                            else if (createUserResult.ResultCode != Result.Success) {
                                UnityEngine.Debug.Log("<color=red> Create user Error </color>");
                                UnityEngine.Debug.Log("Error " + createUserResult.ResultCode);
                            }
                        });
                }
                else {
                    UnityEngine.Debug.Log("<color=red>---- Connect Interface Login Error </color>");
                    UnityEngine.Debug.Log("Error -> " + data.ResultCode);
                }
            });
        }
        else {
            UnityEngine.Debug.Log("Login returned " + loginCallbackInfo.ResultCode);
        }
    }

    private void UnlockUserAchievement(AchievementManager.AchievementID achievementID) {
        // Until Auth and Connect login finish there is no interface or user to unlock for.
        if (!hasInitialized || achievementsInterface == null || userID == null) {
            return;
        }

        // The enum member name is sent as the achievement ID, so each achievement in the EOS
        // backend must be defined under that exact name, for example HoleInOneX.
        string[] achievements = new[] { achievementID.ToString() };
        VelnoTro.Log("Achievement to unlock: " + achievementID.ToString());
        var options = new UnlockAchievementsOptions();
        options.UserId = userID;
        options.AchievementIds = achievements;
        achievementsInterface.UnlockAchievements(options, null, OnUnlockAchievement);
    }

    private void OnUnlockAchievement(OnUnlockAchievementsCompleteCallbackInfo callbackInfo) {
        if (callbackInfo.ResultCode == Result.Success) {
            VelnoTro.Log("Unlock Achievements Sucess!");
        }
        else {
            VelnoTro.LogError("Error to unlock achievements! => Error " + callbackInfo.ResultCode);
        }
    }

    /// <summary>
    /// Missing flags come back as null; of these fields, GetInitializeConfig reads only authType
    /// and authPassword.
    /// </summary>
    private EpicInitializeConfig GetArgs() {
        return new EpicInitializeConfig() {
            authLogin = GetArg("-AUTH_LOGIN"),
            authPassword = GetArg("-AUTH_PASSWORD"),
            authType = GetArg("-AUTH_TYPE"),
            epicAppId = GetArg("-epicapp"),
            epicEnv = GetArg("-epicenv"),
            epicUserName = GetArg("-epicusername"),
            epicUserId = GetArg("-epicuserid"),
            epicLocale = GetArg("-epiclocale"),
        };
    }

    /// <summary>
    /// Returns the argument that follows the first exact, case-sensitive match of name. Example:
    /// with args game.exe -AUTH_TYPE exchangecode, GetArg("-AUTH_TYPE") returns exchangecode; a
    /// flag that is the last argument returns null.
    /// </summary>
    private string GetArg(string name) {
        var args = Environment.GetCommandLineArgs();
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == name && args.Length > i + 1) {
                return args[i + 1];
            }
        }

        return null;
    }

    private void OnDestroy() {

        // Calling PlatformInterface.Shutdown(), wrapper only shutdown once platformInterface.Release() is called
        if (!UnityEngine.Application.isEditor) {
            if (platformInterface != null) {
                // Release comes before Shutdown, and clearing the field stops Update from ticking;
                // in the editor this block is skipped, so nothing is released or shut down there.
                platformInterface.Release();
                platformInterface = null;
                PlatformInterface.Shutdown();
            }
        }
    }
}
