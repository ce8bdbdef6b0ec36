// Stand-in for the Facebook SDK for Unity (the members FacebookHelper calls).
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void InitDelegate();

    public enum FacebookUnityPlatform
    {
        Unknown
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

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; }

        public string TokenString { get; }
    }

    public static class Constants
    {
        public static FacebookUnityPlatform CurrentPlatform { get; }
    }

    /// <summary>
    /// The SDK's static entry points: init, login, logout, Graph API requests and feed sharing.
    /// </summary>
    public sealed class FB
    {
        public static bool IsLoggedIn
        {
            get { throw new NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works"); }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            throw new NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            throw new NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }

        public static void LogOut()
        {
            throw new NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            throw new NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "", Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            throw new NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }
    }
}
