/*
 * Tests window and button sizing and the credits camera in the menu scene, advancing frames or
 * seconds with Example.Run and then checking sizes and positions. The constructor runs before each
 * fact, since xUnit makes a new instance for every test.
 */
using UnityEngine;
using Xunit;

/// <summary>Window and button sizing, and the rising credits camera, in the menu scene.</summary>
public class SizingTests
{
    public SizingTests()
    {
        Example.Start("menu");
        PlayerPrefs.SetFloat("GameVersion", 3f);
    }

    [Fact]
    public void WindowFollowsTheRootHeightUpToItsMaximumAndResetsItsScrollView()
    {
        UIWidget window = GameObject.Find("CreditsWindow").GetComponent<UIWidget>();
        Transform scrollView = GameObject.Find("CreditsWindow/ScrollView").transform;
        // One frame lets the window take its size; 1000 is the maximum named in the test.
        Example.Run("frames 1");
        Assert.Equal(1000, window.height);

        // 720 is below the maximum, so the window follows the root height.
        Host.SetScreen(1280, 720);
        Example.Run("frames 1");
        Assert.Equal(720, window.height);

        window.height = 300;
        scrollView.GetComponent<UIScrollView>().SetDragAmount(0, 1, false);
        Assert.Equal(300f, scrollView.localPosition.y);
        // The next frame restores the height to 720 and returns the scroll view from 300 to 0.
        Example.Run("frames 1");
        Assert.Equal(720, window.height);
        Assert.Equal(0f, scrollView.localPosition.y);
    }

    [Fact]
    public void ConfirmButtonsGetTheWiderWidthOfAtLeast300()
    {
        PopUpWindow.ShowConfirmRequestWindow("Leave?", answer => { });
        Example.Run("frames 1");

        UILabel yes = GameObject.Find("PopUp Confirm Request Window/Window/Buttons/ConfirmBtn/Label").GetComponent<UILabel>();
        UILabel no = GameObject.Find("PopUp Confirm Request Window/Window/Buttons/CancelBtn/Label").GetComponent<UILabel>();
        // Both labels get the wider width, which is at least 300.
        Assert.Equal(300, yes.width);
        Assert.Equal(300, no.width);
        Assert.Equal(UILabel.Overflow.ClampContent, no.overflowMethod);
    }

    [Fact]
    public void CreditsCameraRisesAndStartsAgainAfterTheEnd()
    {
        Transform camera = GameObject.Find("Credits Camera").transform;
        Example.Run("seconds 1");
        Assert.InRange(camera.position.y, 1.9f, 2.1f);

        // After 10.1 seconds in total, the camera has passed the end and started again near the
        // bottom.
        Example.Run("seconds 9.1");
        Assert.InRange(camera.position.y, 0f, 0.5f);
    }
}
