using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pop-up that offers pawn colours: it shows the colours it is given, and a click on one calls
/// back with that colour and closes the window. It exists only while it is open.
/// </summary>
public class SelectPawnColorWindow : MonoBehaviour
{
    public delegate void OnPawnColorSelectedHandler(PlayerInfo.PlayerColor newPawnColor);

    public UIGrid colorsGrid;

    private OnPawnColorSelectedHandler onPawnColorSelected;

    public static void ShowPawnColorSelectionWindow(List<PlayerInfo.PlayerColor> availableColors, OnPawnColorSelectedHandler onSelected)
    {
        GameObject uiRoot = GameObject.Find("UI Root");
        GameObject windowObject = NGUITools.AddChild(uiRoot, Resources.Load("ListPrefab/SelectPawnColor Window", typeof(GameObject)) as GameObject);

        SelectPawnColorWindow window = windowObject.GetComponent<SelectPawnColorWindow>();
        window.onPawnColorSelected = onSelected;

        // The window holds a button for every colour; only the offered ones stay.
        foreach (Transform colorButton in window.colorsGrid.transform)
        {
            colorButton.gameObject.SetActive(availableColors.Contains(colorOfButton(colorButton.gameObject)));
        }
        window.colorsGrid.Reposition();

        window.StartCoroutine(PopUpWindow.ShowWindowAnimation(windowObject));
    }

    private static PlayerInfo.PlayerColor colorOfButton(GameObject colorButton)
    {
        return (PlayerInfo.PlayerColor)ChoosePawnColor.getSpriteIndex(colorButton.GetComponent<UISprite>().spriteName);
    }

    /// <summary>
    /// Handler of the colour buttons: the clicked one is the object under the pointer.
    /// </summary>
    public void OnColorClicked()
    {
        PlayerInfo.PlayerColor color = colorOfButton(UICamera.hoveredObject);
        CloseWindow();

        if (onPawnColorSelected != null)
        {
            onPawnColorSelected(color);
        }
    }

    public void CloseWindow()
    {
        StartCoroutine(PopUpWindow.CloseWindowAnimation(gameObject));
    }
}
