/*
 * Creates and animates NGUI pop-up windows under the object named UI Root. Each static Show method
 * loads a prefab from Resources and adds it as a child. setupAndShowWindow then fills in the
 * title, message, optional link button and banner, sizes the background and starts the open
 * animation. Closing by button, Escape, confirm or cancel plays a scale-and-fade animation and
 * destroys the window. OnCloseWindow fires at once, and confirm windows also report the user's
 * choice through OnCloseWindowWithConfirmOption. Handlers are attached to each window instance, so
 * every call gets its own listeners.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;


public class PopUpWindow : MonoBehaviour {

    /// <summary>
    /// Read-only access so other code can reuse the same animation scales.
    /// </summary>
    public static Vector3 MaxScale { get { return maxScaleAnimation; } }
    public static Vector3 MinScale { get { return minScaleAnimation; } }

    public delegate void OnCloseWindowWithConfirmOptionHandler(bool userConfirmedAction);
    public delegate void OnCloseWindowHandler(object sender);

    /// <summary>
    /// Both events are private, so callers can subscribe only through the handler parameters of the
    /// static Show methods.
    /// </summary>
    private event OnCloseWindowWithConfirmOptionHandler OnCloseWindowWithConfirmOption;
    private event OnCloseWindowHandler OnCloseWindow;

    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel messageLabel;
    [SerializeField]
    private UIButton closeButton;
    [SerializeField]
    private UIButton openURLButton;
    [SerializeField]
    private UILabel openURLButtonLabel;
    [SerializeField]
    private UISprite banner;
    [SerializeField]
    private UISprite alphaBackground;
    [SerializeField]
    private UISprite popupBackground;

    
    /// <summary>
    /// Windows open from 0.8, overshoot to 1.2 and settle at 1; closing reverses this, going up to
    /// 1.2 and then down to 0.8.
    /// </summary>
    static Vector3 maxScaleAnimation = new Vector3(1.2f, 1.2f, 1.2f);
    static Vector3 minScaleAnimation = new Vector3(0.8f, 0.8f, 0.8f);

    /// <summary>
    /// The computed background height is never set below this; the margin is added to the content
    /// height.
    /// </summary>
    const int minimalHeigh = 1387;
    const int marginToScreenBorder = 150;
    

    /// <summary>
    /// Opened by openURL; set only when setupURLButton receives both an address and a button name.
    /// </summary>
    string url;

    

    public static void ShowPopUpWindowWithLocalizedTitleAndMessage(string titleKey, string messageKey, string bannerAssetName = null)
    {
        // Keys are turned into text here, before the shared ShowPopUpWindow path runs.
        string localizedTitle = Localization.Get(titleKey);
        string localizedMessage = Localization.Get(messageKey);
        ShowPopUpWindow(localizedTitle, localizedMessage, bannerAssetName);
    }
    
    public static void ShowPopUpWindow(string title, string message, string bannerAssetName = null)
    {
        ShowPopUpWindow(title, message, null, null, bannerAssetName);
    }

    public static void ShowPopUpWindow(string title, string message, string urlAddress, string urlButtonName, string bannerAssetName = null)
    {
        GameObject uiRoot = GameObject.Find("UI Root");

        GameObject popUpObject;

        // A null or empty banner name selects the plain prefab; any other name selects the banner
        // prefab, whose sprite is set in setupAndShowWindow.
        if (string.IsNullOrEmpty(bannerAssetName))
        {
            popUpObject = NGUITools.AddChild(uiRoot, Resources.Load("ListPrefab/PopUp Window", typeof(GameObject)) as GameObject);
        }
        else
        {
            popUpObject = NGUITools.AddChild(uiRoot, Resources.Load("ListPrefab/PopUpWithBanner Window", typeof(GameObject)) as GameObject);
        }

        setupAndShowWindow(popUpObject, title, message, urlAddress, urlButtonName, bannerAssetName);        
    }

    public static void ShowPopUpErrorWindow(string title, string message, OnCloseWindowHandler closeWindowHandler = null)
    {
        GameObject uiRoot = GameObject.Find("UI Root");

        GameObject errorPopUpObject = NGUITools.AddChild(uiRoot, Resources.Load("ListPrefab/PopUp Error Window", typeof(GameObject)) as GameObject);

        // The handler is attached before the window is shown, so it fires when this error window
        // closes.
        if (closeWindowHandler != null)
        {
            errorPopUpObject.GetComponent<PopUpWindow>().OnCloseWindow += closeWindowHandler;
        }

        setupAndShowWindow(errorPopUpObject, title, message);
    }

    public static PopUpWindow ShowLoadingIndicatorWindow()
    {
        GameObject uiRoot = GameObject.Find("UI Root");

        GameObject loadingIndicatorPopUpObject = NGUITools.AddChild(uiRoot, Resources.Load("ListPrefab/PopUp Waiting Indicator Window", typeof(GameObject)) as GameObject);

        // Sets no text. The window is returned so the caller can dismiss it later with
        // CloseWindow.
        return setupAndShowWindow(loadingIndicatorPopUpObject);
    }

    public static PopUpWindow ShowConfirmRequestWindow(string message, OnCloseWindowWithConfirmOptionHandler closeWindowWithConfirmOptionHandler)
    {
        GameObject uiRoot = GameObject.Find("UI Root");

        GameObject confirmRequestPopUpObject = NGUITools.AddChild(uiRoot, Resources.Load("ListPrefab/PopUp Confirm Request Window", typeof(GameObject)) as GameObject);

        PopUpWindow confirmRequestWindow = setupAndShowWindow(confirmRequestPopUpObject, null, message);
        // The handler is added after setup and is called only from OnConfrimClicked or
        // OnCancelClicked.
        confirmRequestWindow.OnCloseWindowWithConfirmOption += closeWindowWithConfirmOptionHandler;

        return confirmRequestWindow;
    }

    private static PopUpWindow setupAndShowWindow(GameObject popUpWindowObject, string title = null, string message = null, 
                                                    string urlAddress = null, string urlButtonName = null, string bannerAssetName = null)
    {
        PopUpWindow popUpWindow = popUpWindowObject.GetComponent<PopUpWindow>();

        // Anchors the dimming background to the parent with zero offsets on every side, so it
        // covers the parent's area.
        popUpWindow.alphaBackground.SetAnchor(popUpWindowObject.transform.parent.gameObject, 0, 0, 0, 0);

        // Null or empty text leaves whatever the prefab's label already shows.
        if (!string.IsNullOrEmpty(title))
        {
            popUpWindow.titleLabel.text = title;
        }

        if (!string.IsNullOrEmpty(message))
        {
            popUpWindow.messageLabel.text = message;
        }

        popUpWindow.setupURLButton(urlAddress, urlButtonName);

        if (!string.IsNullOrEmpty(bannerAssetName))
        {
            popUpWindow.banner.spriteName = bannerAssetName;
        }

        // Starts from the dim background height minus 300, shrinks to the content height if that
        // is smaller, then raises the result to at least 1387. Example: a background of 2000 gives
        // 1700, and content of 1200 lowers that to 1200, which is then raised to 1387.
        if (popUpWindow.popupBackground != null)
        {
            int backgroundHeigh = popUpWindow.alphaBackground.height - 300;

            int childrenHeigh = popUpWindow.messageLabel.height + popUpWindow.closeButton.GetComponent<UIWidget>().height + marginToScreenBorder;

            if (popUpWindow.titleLabel != null)
            {
                // Adds the height of the widget that holds the title label, not the label itself.
                childrenHeigh += popUpWindow.titleLabel.transform.parent.GetComponent<UIWidget>().height;
            }

            if (popUpWindow.banner != null)
            {
                childrenHeigh += popUpWindow.banner.height;
            }

            if (childrenHeigh < backgroundHeigh)
            {
                backgroundHeigh = childrenHeigh;
            }

            if (backgroundHeigh < minimalHeigh)
            {
                backgroundHeigh = minimalHeigh;
            }

            popUpWindow.popupBackground.height = backgroundHeigh;
        }

        // Runs after all setup, so the open animation starts with the final text and size.
        popUpWindow.showWindow();

        return popUpWindow;
    }

    void Update()
    {        
        // Escape acts only while a close button is assigned, active and enabled; windows without
        // one ignore the key.
        if (Input.GetKeyDown(KeyCode.Escape) && closeButton != null && closeButton.isActiveAndEnabled)
        {
            CloseWindow();
        }
    }
	
    private void showWindow()
    {        
        StartCoroutine(ShowWindowAnimation(this.gameObject));
    }

    public void CloseWindow()
    {
        // The coroutine runs on this window's own object. OnCloseWindow fires right away, before
        // the animation ends and the object is destroyed.
        StartCoroutine(CloseWindowAnimation(this.gameObject, true));

        if (OnCloseWindow != null)
        {
            OnCloseWindow(this);
        }
    }

    public void OnConfrimClicked()
    {
        // CloseWindow runs first, so OnCloseWindow listeners are called before the confirm result
        // is reported.
        CloseWindow();

        if (OnCloseWindowWithConfirmOption != null)
        {
            OnCloseWindowWithConfirmOption(true);
        }
    }

    public void OnCancelClicked()
    {
        CloseWindow();

        if (OnCloseWindowWithConfirmOption != null)
        {
            OnCloseWindowWithConfirmOption(false);
        }
    }


    /// <summary>
    /// Activates the window if needed, snaps it to 0.8, then fades it in and grows it to 1.2 over
    /// 0.2s. It then resets any child scroll view and, after another 0.2s, settles the scale to 1
    /// over 0.2s. The waits end each step at the end of a frame.
    /// </summary>
    public static IEnumerator ShowWindowAnimation(GameObject windowObject)
    {        
        if (!windowObject.activeSelf)
        {
            windowObject.SetActive(true);
            yield return new WaitForEndOfFrame();
        }

        windowObject.transform.localScale = PopUpWindow.MinScale;
        yield return new WaitForEndOfFrame();        

        TweenAlpha.Begin(windowObject, 0.2f, 1);
        TweenScale.Begin(windowObject, 0.2f, maxScaleAnimation);
        yield return new WaitForEndOfFrame();

        UIScrollView scrollView = windowObject.GetComponentInChildren<UIScrollView>();
        if (scrollView != null)
        {
            // Puts a scroll view inside the window back at its starting position.
            scrollView.ResetPosition();
        }        

        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(windowObject, 0.2f, Vector3.one);
    }

    /// <summary>
    /// Grows the window to 1.2 over 0.2s, then shrinks it to 0.8 while fading it to 0. After about
    /// 0.4s in total it destroys the window, or only deactivates it when the flag is false.
    /// </summary>
    public static IEnumerator CloseWindowAnimation(GameObject windowObject, bool destoryWindowAfterAnimation = true)
    {        
        TweenScale.Begin(windowObject, 0.2f, maxScaleAnimation);
        yield return new WaitForSeconds(0.2f);
        TweenScale.Begin(windowObject, 0.2f, minScaleAnimation);
        TweenAlpha.Begin(windowObject, 0.2f, 0);
        
        yield return new WaitForSeconds(0.2f);

        if (destoryWindowAfterAnimation)
        {
            DestroyObject(windowObject);
        }
        else
        {
            windowObject.SetActive(false);
        }
    }

    private void setupURLButton(string urlAddress, string urlButtonName)
    {
        // The link button is shown only when both arguments are non-empty; otherwise the prefab's
        // layout is left as it is.
        if (!string.IsNullOrEmpty(urlAddress) && !string.IsNullOrEmpty(urlButtonName))
        {
            openURLButton.gameObject.SetActive(true);
            openURLButtonLabel.text = urlButtonName;
            url = urlAddress;

            Vector3 position = openURLButton.transform.localPosition;
            // Mirrors the link button's X position for the close button. Example: a link button at
            // x=200 puts the close button at x=-200, with the link button's Y and Z.
            position.x = (-position.x);

            closeButton.transform.localPosition = (position);
        }
    }

    public void openURL()
    {
        // Does nothing when no link was configured.
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL(url);
        }
    }

}
