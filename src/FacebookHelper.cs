using UnityEngine;
using System.Collections.Generic;
using System;
using Facebook.Unity;

/// <summary>
/// <para> Functionality for loggin to facebook and getting feedbacks (callBacks). </para>
/// <para> Thius class is (not)SINGLETON or has private constructor, because it is attached to
/// gameObject in scene graph.</para>
/// </summary>
public class FacebookHelper : MonoBehaviour {
    #region delegates
    public delegate void OnUserLoggedToFacebookHandler(
                object sender, bool success, string accesToken, string errorMessage);
    public event OnUserLoggedToFacebookHandler OnUserLoggedToFacebook;
    public delegate void OnUserFirstNameRecivedHandler(object sender, string firstName);
    public event OnUserFirstNameRecivedHandler OnUserFirstNameRecived;
    public delegate void OnUserEmailRecivedHandler(object sender, string email);
    public event OnUserEmailRecivedHandler OnUserEmailRecived;
    #endregion delegates
    #region private
    /// <summary> Reference to script type singleton instance. </summary>
    private static FacebookHelper facebookHelperInstance;
    #endregion private
    /// <summary> Get FacebookHelper singleton instance reference. </summary>
    public static FacebookHelper FacebookHelperInstance {
        get {
            if (facebookHelperInstance == null) {
                GameObject gameObj = new GameObject();
                gameObj.name = "FacebookHelper";
                // AddComponent runs Awake before it returns, so Awake has already registered this
                // new component, marked it DontDestroyOnLoad and started FB.Init. The assignment
                // here only stores the same reference again.
                facebookHelperInstance = gameObj.AddComponent<FacebookHelper>();
            }
            return facebookHelperInstance;
        }
    }
    /// <summary>
    /// <para> TokenString from CurrentAccessToken. Use Facebook sdk to get it.</para>
    /// <para> Returns null if there is no accesToken (user is not logged in/
    /// dont have accesToken/ user has removeds permissions).</para>
    /// </summary>
    public string AccesToken {
        get {
            string accessToken = null;
            if (AccessToken.CurrentAccessToken != null) {
                accessToken = AccessToken.CurrentAccessToken.TokenString;
            }
            return accessToken;
        }
    }
    /// <summary> Name of user. </summary>
    public string FirstName { get; private set; }
    /// <summary>
    /// <para> Email of user. </para>
    /// <para> To get Email user need grant permission for email.</para>
    /// </summary>
    public string Email { get; private set; }
    /// <summary>
    /// <para>Check if FB sdk supports the current platform.</para>
    /// </summary>
    public bool IsFacebookFeatureAvailable
    {
        get
        {
            return Constants.CurrentPlatform !=
                                   FacebookUnityPlatform.Unknown;
        }
    }
    /// <summary>
    /// <para>Indicated if user is logged to Facebook.</para>
    /// <para>Use Facebook sdk.</para>
    /// </summary>
    public bool IsLoggedIn
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }
    /// <summary>
    /// <para>MonoBehaviour Awake.</para>
    /// <para>Init FB sdk. Ensure there is only one Active instance.
    /// Detach script from other gameobject.</para>
    /// </summary>
    void Awake() {
        if (facebookHelperInstance == null || facebookHelperInstance == this) {
            facebookHelperInstance = this;
            FirstName = null;
            Email = null;
            // On an unknown platform FB.Init is skipped, and LogIn and Share also return false
            // there.
            if (IsFacebookFeatureAvailable) {
                FB.Init(facebookInit, OnHide);
            }
            DontDestroyOnLoad(gameObject);
        } else if (facebookHelperInstance != this) {
            // The whole GameObject is destroyed, not just this component, so any other scripts on
            // a duplicate helper's object are removed with it. The first instance stays the only
            // one.
            Destroy(gameObject);
        }
    }
    #region private methods
    /// <summary> Check if user is already logged to faceboo. </summary>
    private void facebookInit() {
        // This path covers a login kept from an earlier session. The name and e-mail are fetched
        // without the login popup, and OnUserLoggedToFacebook is not raised here.
        if (FB.IsLoggedIn) {
            Debug.Log("User is logged to facebook already");
            // These are two independent requests, and nothing here orders them. Listeners must not
            // rely on the first-name callback arriving before the e-mail one.
            FB.API("/me?fields=first_name", HttpMethod.GET, OnUsernameRecived);
            FB.API("/me?fields=email", HttpMethod.GET, OnEmailRecived);
        }
    }
    /// <summary>
    /// <para>Called when the Facebook popup hides or shows the game.</para>
    /// <para>Do nothing because we dont have any music.</para>
    /// </summary>
    void OnHide(bool isGameShown) {        
        if (isGameShown) {
        }
    }    
    #endregion private methods

    #region public methods
    /// <summary> Open facebook sdk login popup. </summary>
    /// <returns>false for failure. </returns>
    public bool LogIn() {
        bool isOperationSuccess = false;
        // When the user is already logged in this returns false without opening the popup, and no
        // OnUserLoggedToFacebook event follows.
        if (IsFacebookFeatureAvailable && !FB.IsLoggedIn) {
            List<string> permissions = new List<string>();
            // Gets name of user
            permissions.Add("public_profile");
            // gets email of user
            permissions.Add("email");
            FB.LogInWithReadPermissions(permissions, authCallBack);
            // True only means the popup was requested. The outcome arrives later through
            // authCallBack.
            isOperationSuccess = true;
        }
        return isOperationSuccess;
    }
    /// <summary>
    /// <para> Logout from facebook. </para>
    /// <para> It use facebook sdk.</para>
    /// </summary>    
    public void LogOut() {
        if (IsLoggedIn) {
            FB.LogOut();
        }
    }
    /// <summary>
    /// <para>Share to facebook post.</para>
    /// <para>Use facebook sdk.</para>
    /// </summary>
    /// <param name="linkName">Name of post/link.</param>
    /// <param name="linkCaption">Caption of post (domain name).</param>
    /// <param name="linkDescription">Description of post/link.</param>
    /// <param name="linkURL">Url to our application download page.</param>
    /// <param name="pictureURL">Url to our application icon.</param>
    /// <returns> false for failure.</returns>
    public bool Share(string linkName, string linkCaption, string linkDescription,
                            string linkURL, string pictureURL) {
        bool isOperationSuccess = false;
        if (IsFacebookFeatureAvailable) {
            // new Uri throws for a null or malformed linkURL or pictureURL before the share dialog
            // is requested.
            FB.FeedShare(string.Empty,
                       new Uri(linkURL),
                       linkName, linkCaption, linkDescription,
                       new Uri(pictureURL),
                       string.Empty,
                       shareCallBack);
            // True means the dialog was requested, not that the post was published. The result is
            // only logged in shareCallBack and never reaches the caller.
            isOperationSuccess = true;
        }
        return isOperationSuccess;
    }
    #endregion public methods

    #region callback functions
    /// <summary>
    /// <para> Called when log-in procedure is over via facebook sdk. Send information about
    /// success or failure to registered callBack. </para>
    /// <para> Register in OnUserLoggedToFacebook callBack to use it. </para>
    /// </summary>
    /// <param name="result"> Result object from facebook sdk. </param>
    private void authCallBack(IResult result)
    {
        bool success = false;
        string errorDescription = null;
        if (string.IsNullOrEmpty(result.Error))
        {
            // An empty error with no logged-in user is treated as a cancel. Listeners then get
            // success false, a fixed message and a null token.
            success = FB.IsLoggedIn;
            if (success)
            {
                Debug.Log("User is logged to facebook");
                FB.API("/me?fields=first_name", HttpMethod.GET, OnUsernameRecived);
                FB.API("/me?fields=email", HttpMethod.GET, OnEmailRecived);
            }
            else
            {
                Debug.Log("User is NOT logged to facebook after logging try. Probably user canceled operation.");
                errorDescription = "Operation failure: User has canceled log-in request.";
            }
        }
        else
        {
            errorDescription = result.Error;
            Debug.Log("Error during logging to facebook: " + errorDescription);
        }
        // Invoke callback.
        if (OnUserLoggedToFacebook != null)
        {
            // AccesToken is read after the checks above, so it is null on every failure path.
            OnUserLoggedToFacebook(this, success, AccesToken, errorDescription);
        }
    }
    /// <summary>
    /// <para>Called after sdk ends pubhlishing to feed.</para>
    /// </summary>
    /// <param name="result"> Result of pubhlishing to feed. </param>
    private void shareCallBack(IShareResult result)
    {
        string errorDescription = null;
        if (string.IsNullOrEmpty(result.Error))
        {
            // Share succeeded.
            Debug.Log("Share success.");
        }
        else
        {
            // Share failed.
            errorDescription = result.Error;
            Debug.Log("Error during shareing content to facebook: " + errorDescription);
        }
    }
    /// <summary>
    /// <para>Facebook sdk send requested User's name.</para> 
    /// </summary>
    /// <param name="result"> Return USers name via result dictionary.</param>
    private void OnUsernameRecived(IResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            // The indexer needs first_name to be present in the response. The e-mail handler uses
            // TryGetValue instead, because an e-mail is returned only when that permission was
            // granted.
            FirstName = (string)result.ResultDictionary["first_name"];
            Debug.Log("Facebook Username recived: " + FirstName);
            if (OnUserFirstNameRecived != null)
            {
                OnUserFirstNameRecived(this, FirstName);
            }
        }
        else
        {
            Debug.Log("Request username Error: " + result.Error);
        }
    }
    /// <summary>
    /// <para>Facebook sdk send requested User's email.</para> 
    /// </summary>
    /// <param name="result"> Return USers email via result dictionary.</param>
    private void OnEmailRecived(IResult result)
    {
        if (string.IsNullOrEmpty(result.Error))
        {
            object email;
            if (result.ResultDictionary.TryGetValue("email",out email)) {
                Email = (string)email;
                Debug.Log("Facebook User email: " + Email);
                if (OnUserEmailRecived != null)
                {
                    OnUserEmailRecived(this, Email);
                }
            } else {
                Debug.Log("User has no email, or not grant email premission to this app.");
            }
        }
        else
        {
            Debug.Log("Request username Error: " + result.Error);
        }
    }
    #endregion callback functions
}
