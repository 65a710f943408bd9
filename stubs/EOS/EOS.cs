// Stand-in for Epic Online Services (no sign-in service here): an in-memory service that answers during PlatformInterface.Tick and reports what it did through the log callback.
using System;
using System.Collections.Generic;
using Epic.OnlineServices.Achievements;
using Epic.OnlineServices.Auth;
using Epic.OnlineServices.Connect;
using Epic.OnlineServices.Logging;

namespace Epic.OnlineServices {
    public enum Result { Success, AlreadyConfigured, InvalidParameters, InvalidUser, InvalidAuth, NotFound }

    public class EpicAccountId { internal string id; public override string ToString() => id; }
    public class ProductUserId { internal string id; public override string ToString() => id; }
}

namespace Epic.OnlineServices.Platform {
    public class InitializeOptions { public string ProductName, ProductVersion; }
    public class ClientCredentials { public string ClientId, ClientSecret; }
    public class Options { public string ProductId, SandboxId, DeploymentId; public ClientCredentials ClientCredentials; }

    public class PlatformInterface {
        static bool configured;
        readonly List<Action> queue = new List<Action>();
        bool released;

        /// <summary>Success, then AlreadyConfigured until Shutdown (so a restarted game signs in anew).</summary>
        public static Result Initialize(InitializeOptions options) {
            if (configured) return Result.AlreadyConfigured;
            configured = true;
            return Result.Success;
        }

        /// <summary>
        /// This stub ignores the options and returns a platform whenever Initialize has succeeded,
        /// while EOS creates the platform for the product, sandbox and deployment that the options
        /// name.
        /// </summary>
        public static PlatformInterface Create(Options options) => configured ? new PlatformInterface() : null;
        public static Result Shutdown() { configured = false; return Result.Success; }

        /// <summary>Delivers the answers queued before this call.</summary>
        public void Tick() {
            var due = queue.ToArray();
            queue.Clear();
            foreach (var answer in due) answer();
        }

        internal void Queue(Action answer) => queue.Add(answer);
        public AuthInterface GetAuthInterface() => released ? null : new AuthInterface { platform = this };
        public ConnectInterface GetConnectInterface() => released ? null : new ConnectInterface { platform = this };
        public AchievementsInterface GetAchievementsInterface() => released ? null : new AchievementsInterface { platform = this };
        public void Release() { released = true; queue.Clear(); }
    }
}

namespace Epic.OnlineServices.Auth {
    public enum LoginCredentialType { ExchangeCode }
    [Flags] public enum AuthScopeFlags { BasicProfile = 1 }
    public class Credentials { public LoginCredentialType Type; public string Id, Token; }
    public class LoginOptions { public Credentials Credentials; public AuthScopeFlags ScopeFlags; }
    public class LoginCallbackInfo { public Result ResultCode; public EpicAccountId LocalUserId; public object ClientData; }
    public delegate void OnLoginCallback(LoginCallbackInfo data);
    public class Token { public string AccessToken; }
    public class CopyUserAuthTokenOptions { }

    public class AuthInterface {
        internal Platform.PlatformInterface platform;

        /// <summary>An exchange code with a non-empty token signs in (the account is named after it); anything else is InvalidAuth.</summary>
        public void Login(LoginOptions options, object clientData, OnLoginCallback completionDelegate) => platform.Queue(() => {
            var c = options.Credentials;
            // This stub ignores ScopeFlags and accepts any non-empty token as an exchange code,
            // while EOS grants the session only the scopes those flags request.
            var ok = c != null && c.Type == LoginCredentialType.ExchangeCode && !string.IsNullOrEmpty(c.Token);
            var info = new LoginCallbackInfo { ResultCode = ok ? Result.Success : Result.InvalidAuth, ClientData = clientData, LocalUserId = ok ? new EpicAccountId { id = "epic-" + c.Token } : null };
            LoggingInterface.Log("Auth login with exchange code: " + info.ResultCode);
            completionDelegate(info);
        });

        public Result CopyUserAuthToken(CopyUserAuthTokenOptions options, EpicAccountId localUserId, ref Token outUserAuthToken) {
            outUserAuthToken = localUserId == null ? null : new Token { AccessToken = "token-" + localUserId };
            return localUserId == null ? Result.NotFound : Result.Success;
        }
    }
}

namespace Epic.OnlineServices.Connect {
    public enum ExternalCredentialType { Epic }
    public class Credentials { public string Token; public ExternalCredentialType Type; }
    public class UserLoginInfo { }
    public class LoginOptions { public Credentials Credentials; public UserLoginInfo UserLoginInfo; }
    public class ContinuanceToken { internal string account; }
    public class LoginCallbackInfo { public Result ResultCode; public ProductUserId LocalUserId; public ContinuanceToken ContinuanceToken; }
    public delegate void OnLoginCallback(LoginCallbackInfo data);
    public class CreateUserOptions { public ContinuanceToken ContinuanceToken; }
    public class CreateUserCallbackInfo { public Result ResultCode; public ProductUserId LocalUserId; }
    public delegate void OnCreateUserCallback(CreateUserCallbackInfo data);

    public class ConnectInterface {
        /// <summary>The service's product users by account token, and those signed in; kept for the whole run.</summary>
        static readonly Dictionary<string, ProductUserId> users = new Dictionary<string, ProductUserId>();
        internal static readonly HashSet<ProductUserId> signedIn = new HashSet<ProductUserId>();
        internal Platform.PlatformInterface platform;

        /// <summary>A known account signs in; one seen for the first time answers InvalidUser with a continuance token.</summary>
        public void Login(LoginOptions options, object clientData, OnLoginCallback completionDelegate) => platform.Queue(() => {
            // This stub ignores Credentials.Type and uses the raw token as the account key, while
            // EOS reads the token according to that type.
            var token = options.Credentials?.Token;
            var info = new LoginCallbackInfo { ResultCode = string.IsNullOrEmpty(token) ? Result.InvalidAuth : Result.InvalidUser };
            if (token != null && users.TryGetValue(token, out var user)) signedIn.Add(info.LocalUserId = user);
            info.ResultCode = info.LocalUserId != null ? Result.Success : info.ResultCode;
            if (info.ResultCode == Result.InvalidUser) info.ContinuanceToken = new ContinuanceToken { account = token };
            LoggingInterface.Log("Connect login: " + info.ResultCode);
            completionDelegate(info);
        });

        public void CreateUser(CreateUserOptions options, object clientData, OnCreateUserCallback completionDelegate) => platform.Queue(() => {
            var account = options.ContinuanceToken?.account;
            var info = new CreateUserCallbackInfo { ResultCode = account == null ? Result.InvalidParameters : Result.Success };
            if (account != null) signedIn.Add(info.LocalUserId = users[account] = new ProductUserId { id = "puid-" + (users.Count + 1) });
            LoggingInterface.Log("Connect create user " + info.LocalUserId + ": " + info.ResultCode);
            completionDelegate(info);
        });
    }
}

namespace Epic.OnlineServices.Achievements {
    public class UnlockAchievementsOptions { public ProductUserId UserId; public string[] AchievementIds; }
    public class OnUnlockAchievementsCompleteCallbackInfo { public Result ResultCode; }
    public delegate void OnUnlockAchievementsCompleteCallback(OnUnlockAchievementsCompleteCallbackInfo data);

    public class AchievementsInterface {
        static readonly List<(string user, string id)> unlocked = new List<(string, string)>();
        internal Platform.PlatformInterface platform;

        /// <summary>Host/tests: every (user, achievement id) the service unlocked in this run.</summary>
        public static IReadOnlyList<(string user, string id)> Unlocked => unlocked;

        /// <summary>Success for a signed-in product user and a non-empty id list; InvalidUser otherwise.</summary>
        public void UnlockAchievements(UnlockAchievementsOptions options, object clientData, OnUnlockAchievementsCompleteCallback completionDelegate) => platform.Queue(() => {
            var ids = options.AchievementIds ?? new string[0];
            var ok = options.UserId != null && ConnectInterface.signedIn.Contains(options.UserId) && ids.Length > 0;
            var user = options.UserId?.ToString();
            foreach (var id in ok ? ids : new string[0]) if (!unlocked.Contains((user, id))) unlocked.Add((user, id));
            var result = ok ? Result.Success : Result.InvalidUser;
            LoggingInterface.Log(ok ? "Unlocked " + string.Join(", ", ids) + " for " + user : "Unlock achievements: " + result);
            completionDelegate(new OnUnlockAchievementsCompleteCallbackInfo { ResultCode = result });
        });
    }
}

namespace Epic.OnlineServices.Logging {
    public enum LogCategory { AllCategories = 0x7fffffff }
    public enum LogLevel { Verbose = 500 }
    public class LogMessage { public string Message; }
    public delegate void LogMessageFunc(LogMessage message);

    public static class LoggingInterface {
        static LogMessageFunc callback;

        /// <summary>
        /// This stub ignores both arguments and passes every message to the callback, unlike EOS,
        /// where the category and level filter what gets logged.
        /// </summary>
        public static Result SetLogLevel(LogCategory logCategory, LogLevel logLevel) => Result.Success;
        public static Result SetCallback(LogMessageFunc callback) { LoggingInterface.callback = callback; return Result.Success; }

        /// <summary>What the service did, as a line "[EOS] ...".</summary>
        internal static void Log(string message) => callback?.Invoke(new LogMessage { Message = "[EOS] " + message });
    }
}
