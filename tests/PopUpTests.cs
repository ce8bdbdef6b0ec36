/*
 * Opens each kind of pop-up through PopUpWindow's static methods on the menu scene and drives it
 * with clicks and keys. The tests check the texts, the buttons, the callbacks and how each pop-up
 * closes. The constructor loads the menu before every test. The waits of half a second let the
 * opening and closing settle before GameObject.Find is used to check whether a window exists.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The pop-ups of PopUpWindow, built from their prefabs under the menu's UI Root.</summary>
public class PopUpTests
{
    public PopUpTests()
    {
        Example.Start("menu");
        PlayerPrefs.SetFloat("GameVersion", 3f);
    }

    private static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void PlainPopUpShowsLocalizedTextAndEscapeClosesIt()
    {
        // A localization key with no entry is shown as the key itself.
        PopUpWindow.ShowPopUpWindowWithLocalizedTitleAndMessage("WhatsNew_v3_0_TitleTxt", "NoSuchKey");
        Example.Run("seconds 0.5");

        Assert.Equal("WHAT'S NEW IN 3.0", Text("PopUp Window/Window/TitleBar/Title"));
        Assert.Equal("NoSuchKey", Text("PopUp Window/Window/Message"));
        Assert.Null(GameObject.Find("PopUp Window/Window/URLBtn"));
        Assert.Equal(1387, GameObject.Find("PopUp Window/Window").GetComponent<UISprite>().height);
        // After half a second the window has settled at full scale and full alpha.
        Assert.Equal(Vector3.one, GameObject.Find("PopUp Window").transform.localScale);
        Assert.Equal(1f, GameObject.Find("PopUp Window").GetComponent<UIWidget>().alpha);

        Example.Run("key Escape");
        Example.Run("seconds 0.5");
        Assert.Null(GameObject.Find("PopUp Window"));
    }

    [Fact]
    public void BannerAndUrlButtonAreSetUp()
    {
        PopUpWindow.ShowPopUpWindow("Title", "Message", "map_preview_usa");
        Assert.Equal("map_preview_usa", GameObject.Find("PopUpWithBanner Window/Window/Banner").GetComponent<UISprite>().spriteName);

        // Giving a URL and a button label adds the URL button with that label and moves the close
        // button to x = 250.
        PopUpWindow.ShowPopUpWindow("Alert", "Read more", "http://example.org/news", "OPEN");
        GameObject urlButton = GameObject.Find("PopUp Window/Window/URLBtn");
        Assert.Equal("OPEN", Text("PopUp Window/Window/URLBtn/Label"));
        Assert.Equal(250f, GameObject.Find("PopUp Window/Window/CloseBtn").transform.localPosition.x);

        Example.Run("click PopUp Window/Window/URLBtn");
        Example.Run("click PopUp Window/Window/CloseBtn");
        Example.Run("seconds 0.5");
        Assert.Null(GameObject.Find("PopUp Window"));
        // Clicking the URL button and closing the pop-up must not raise any exception in the host.
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ErrorWindowCallsItsCloseHandler()
    {
        var closed = new List<object>();
        // The close handler is given the PopUpWindow instance as its sender.
        PopUpWindow.ShowPopUpErrorWindow("Error", "Connection lost", sender => closed.Add(sender));
        Example.Run("frames 1");

        Example.Run("click PopUp Error Window/Window/CloseBtn");
        Assert.Single(closed);
        Assert.IsType<PopUpWindow>(closed[0]);
    }

    [Fact]
    public void ConfirmWindowReportsTheAnswerButNotAPlainClose()
    {
        var answers = new List<bool>();
        // Confirm reports true and Cancel reports false. Escape closes the third window without
        // calling the callback, so exactly two answers are recorded.
        PopUpWindow.ShowConfirmRequestWindow("Leave?", answers.Add);
        Example.Run("click PopUp Confirm Request Window/Window/Buttons/ConfirmBtn");
        PopUpWindow.ShowConfirmRequestWindow("Leave?", answers.Add);
        Example.Run("seconds 0.5");
        Example.Run("click PopUp Confirm Request Window/Window/Buttons/CancelBtn");
        Example.Run("seconds 0.5");

        PopUpWindow.ShowConfirmRequestWindow("Leave?", answers.Add);
        Example.Run("key Escape");
        Example.Run("seconds 0.5");

        Assert.Equal(new[] { true, false }, answers);
        Assert.Null(GameObject.Find("PopUp Confirm Request Window"));
    }

    [Fact]
    public void LoadingIndicatorClosesOnlyFromCode()
    {
        // Escape does not close the loading indicator; only CloseWindow on the returned instance
        // does.
        PopUpWindow loading = PopUpWindow.ShowLoadingIndicatorWindow();
        Example.Run("key Escape");
        Example.Run("seconds 0.5");
        Assert.NotNull(GameObject.Find("PopUp Waiting Indicator Window"));

        loading.CloseWindow();
        Example.Run("seconds 0.5");
        Assert.Null(GameObject.Find("PopUp Waiting Indicator Window"));
    }
}
