using UnityEngine;

/// <summary>
/// Base of the online windows: panel switching, the loading and error pop-ups, and the way back to
/// the previous panel or the main menu.
/// </summary>
public class MultiplayerWindowTemplate : MonoBehaviour
{
    protected void Start()
    {
    }

    protected void OnEnable()
    {
    }

    protected void OnDisable()
    {
    }

    protected void Update()
    {
    }

    protected virtual void OnUserDisconnected(object sender)
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    public void SetPreviousPanel(GameObject previousPanel)
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void backToMainMenu()
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void BackToPreviousPanel()
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void CloseLoadingPopUpWindow()
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void ShowInternetConnectionProblemPopUp()
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void ShowLoadingOrInternetConnectionProblemPopUp(bool operationStarted)
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void ShowLoadingPopUpWindow()
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void ShowOperationFailedPopUpWithServerErrorMessage(string message)
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    protected void switchToPanel(GameObject panel)
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }
}
