using UnityEngine;

/// <summary>
/// Is responsible for supporting window which allows player to start procedure of resetting password.
/// </summary>
public class MultiplayerResetPasswordWindow : MultiplayerWindowTemplate 
{
    #region Editor Fields

    /// <summary>
    /// Reference to email input in reset password form.
    /// </summary>
    [SerializeField]
    private UIInput emailInput;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Registers necessary event handling methods each time window is switched to visible state.
    /// </summary>
    protected void OnEnable()
    {
        // Added on each enable and removed in OnDisable, so each result is handled once.
        MultiplayerHelper.MultiplayerHelperInstance.OnSendAccountRecoveryEmailResultRecived += OnSendAccountRecoveryEmailResultRecived;
    }

    #endregion

    #region Public Callback Methods

    /// <summary>
    /// Callback for submit email with keyboard (enter key).
    /// </summary>
    public void OnEmailSubmited()
    {
        // Deselected before sending, so submitting with Enter behaves like the confirm button.
        emailInput.isSelected = false;
        OnConfirmResetPasswordClicked();
    }

    /// <summary>
    /// Callback for renew password button.
    /// </summary>
    public void OnConfirmResetPasswordClicked()
    {
        // The address is not checked here. Any rejection arrives through the result event.
        bool operationStarted = MultiplayerHelper.MultiplayerHelperInstance.SendAccountRecoveryEmail(emailInput.value);
        ShowLoadingOrInternetConnectionProblemPopUp(operationStarted);
    }

    /// <summary>
    /// Callback for recived sendAccountRecoveryEmail result.
    /// </summary>
    private void OnSendAccountRecoveryEmailResultRecived(object sender, bool success, string errorMessage)
    {
        // The loading pop-up closes before either result pop-up is shown.
        CloseLoadingPopUpWindow();

        if (success)
        {
            string titleText = Localization.Get("RecoveryEmailSentTitleKey");
            string messageText = Localization.Get("RecoveryEmailSentMessageKey");
            PopUpWindow.ShowPopUpWindow(titleText, messageText, null);
        }
        else
        {
            ShowOperationFailedPopUpWithServerErrorMessage(errorMessage);
        }
    }

    #endregion

    /// <summary>
    /// Unregisters event handling methods when window is switched to inactive state.
    /// </summary>
    protected void OnDisable()
    {
        base.OnDisable();

        if (MultiplayerHelper.IsMultiplayerHelperInstanceActive)
        {
            MultiplayerHelper.MultiplayerHelperInstance.OnSendAccountRecoveryEmailResultRecived -= OnSendAccountRecoveryEmailResultRecived;
        }
    }
}
