using UnityEngine;

/// <summary>
/// Base of the online windows: switching panels, going back to the previous panel (also with
/// Escape) or to the main menu, the loading pop-up, and the pop-ups for a connection problem or an
/// operation the server refused. A lost connection goes back to the main menu unless a window
/// handles it itself.
/// </summary>
public class MultiplayerWindowTemplate : MonoBehaviour
{
    [SerializeField]
    private GameObject mainMenuPanel;
    [SerializeField]
    private GameObject previousPanel;

    private PopUpWindow loadingPopUpWindow;

    protected void Start()
    {
    }

    protected void OnEnable()
    {
        MultiplayerHelper.MultiplayerHelperInstance.OnDisconnected += OnUserDisconnected;
    }

    protected void OnDisable()
    {
        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.MultiplayerHelperInstance.OnDisconnected -= OnUserDisconnected;
        }
        CloseLoadingPopUpWindow();
    }

    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToPreviousPanel();
        }
    }

    protected virtual void OnUserDisconnected(object sender)
    {
        CloseLoadingPopUpWindow();
        ShowInternetConnectionProblemPopUp();
        backToMainMenu();
    }

    public void SetPreviousPanel(GameObject previousPanel)
    {
        this.previousPanel = previousPanel;
    }

    /// <summary>Opens this window from the main menu.</summary>
    public void OpenFromMainMenu()
    {
        previousPanel = mainMenuPanel;
        mainMenuPanel.SetActive(false);
        gameObject.SetActive(true);
    }

    protected void backToMainMenu()
    {
        switchToPanel(mainMenuPanel);
    }

    protected void BackToPreviousPanel()
    {
        switchToPanel(previousPanel != null ? previousPanel : mainMenuPanel);
    }

    protected void CloseLoadingPopUpWindow()
    {
        if (loadingPopUpWindow != null)
        {
            loadingPopUpWindow.CloseWindow();
            loadingPopUpWindow = null;
        }
    }

    protected void ShowInternetConnectionProblemPopUp()
    {
        PopUpWindow.ShowPopUpErrorWindow(Localization.Get("ConnectionProblemTitleKey"), Localization.Get("ConnectionProblemMessageKey"));
    }

    /// <summary>The loading pop-up when the request went out, else the connection problem.</summary>
    protected void ShowLoadingOrInternetConnectionProblemPopUp(bool operationStarted)
    {
        if (operationStarted)
        {
            ShowLoadingPopUpWindow();
        }
        else
        {
            ShowInternetConnectionProblemPopUp();
        }
    }

    protected void ShowLoadingPopUpWindow()
    {
        if (loadingPopUpWindow == null)
        {
            loadingPopUpWindow = PopUpWindow.ShowLoadingIndicatorWindow();
        }
    }

    protected void ShowOperationFailedPopUpWithServerErrorMessage(string message)
    {
        PopUpWindow.ShowPopUpErrorWindow(Localization.Get("OperationFailedTitleKey"), message);
    }

    protected void switchToPanel(GameObject panel)
    {
        gameObject.SetActive(false);
        panel.SetActive(true);
    }
}
