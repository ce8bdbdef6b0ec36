// Stand-in for the Facebook SDK for Unity (the members FacebookHelper calls): a sign-in that
// succeeds at once, the user's first name and e-mail from the settings FACEBOOK_FIRST_NAME and
// FACEBOOK_EMAIL (default Alex, alex@example.org), and shares reported done. Its access token is
// "fb:" and the first name, which the room server stand-in accepts.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void InitDelegate();

    public enum FacebookUnityPlatform
    {
        Unknown,
        Desktop
    }

    public enum HttpMethod
    {
        GET
    }

    /// <summary>
    /// The outcome of a Facebook call: an error text (empty on success) and the answer's fields.
    /// </summary>
    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    internal class Result : IGraphResult, ILoginResult, IShareResult
    {
        public string Error { get; set; }

        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }
    }

    public static class Constants
    {
        public static FacebookUnityPlatform CurrentPlatform { get { return FacebookUnityPlatform.Desktop; } }
    }

    /// <summary>
    /// The SDK's static entry points: init, login, logout, Graph API requests and feed sharing.
    /// </summary>
    public sealed class FB
    {
        private static string setting(string name, string fallback)
        {
            return Environment.GetEnvironmentVariable(name) ?? fallback;
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = "fb:" + setting("FACEBOOK_FIRST_NAME", "Alex") };
            callback?.Invoke(new Result());
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>Answers "/me?fields=..." with the user's first_name and email, for a logged-in user.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Result result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in.";
            }
            else
            {
                if (query.Contains("first_name"))
                    result.ResultDictionary["first_name"] = setting("FACEBOOK_FIRST_NAME", "Alex");
                if (query.Contains("email"))
                    result.ResultDictionary["email"] = setting("FACEBOOK_EMAIL", "alex@example.org");
            }
            callback?.Invoke(result);
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            callback?.Invoke(new Result { Error = IsLoggedIn ? null : "Not logged in." });
        }
    }
}
