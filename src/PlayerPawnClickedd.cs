/*
 * Handles clicks on a player's color slot. It records which player row was clicked and opens the
 * color selection window, offering only colors that are not taken. When a color is picked, it
 * updates the shared SaveGam color table, that player's setup entry and the slot's sprite. The row
 * index and the slot sprite object are static, so they carry over from OnClick to the callback and
 * are shared by every instance.
 */
using UnityEngine;
using System.Collections.Generic;


public class PlayerPawnClickedd : MonoBehaviour
{
    public int pos { get; set; }
    public static int currentPos;

    static GameObject selectedPawn;

    void OnClick()
    {
        if (transform.name.Contains("PlayerColor"))
        {
            currentPos = this.pos;                        
            // While SaveGam's choosePawn object is active, the click records the row but opens no
            // selection window.
            if (GameObject.Find("BackgroundImg").GetComponent<SaveGam>().choosePawn.activeInHierarchy)
            {
                return;
            }
            else
            {
                selectedPawn = transform.Find("BackGroundColorImg/PlayerColorImg").gameObject;

                List<PlayerInfo.PlayerColor> availablePawnColors = new List<PlayerInfo.PlayerColor>();
                // SaveGam.colors marks a taken color with 1 and a free one with 0; index i stands
                // for color value i+1, so a free index 2 offers color 3.
                for (int i = 0; i < SaveGam.colors.Length; i++)
                {
                    if (SaveGam.colors[i] == 0)
                    {
                        availablePawnColors.Add((PlayerInfo.PlayerColor)(i + 1));
                    }
                }

                SelectPawnColorWindow.ShowPawnColorSelectionWindow(availablePawnColors, OnNewPawnColorSelected);
            }
        }
    }

    private void OnNewPawnColorSelected(PlayerInfo.PlayerColor newPawnColor)
    {
        MultiplayerHelper.MultiplayerHelperInstance.TakePawnColor(newPawnColor);

        int index = (int)newPawnColor - 1;
        // Maps the slot's current sprite back to a table index. A result below zero means there is
        // no previous color to free.
        int uncheckedIndex = ChoosePawnColor.getSpriteIndex(selectedPawn.GetComponent<UISprite>().spriteName) - 1;

        if (uncheckedIndex >= 0)
        {
            SaveGam.colors[uncheckedIndex] = 0;
        }

        SaveGam.colors[index] = 1;		//Checked

        GameObject.Find("BackgroundImg").GetComponent<SaveGam>().players[currentPos].playerColor = newPawnColor;
        selectedPawn.GetComponent<UISprite>().spriteName = GamePlay.GetSpriteNameOfPawn(newPawnColor);
    }

    public void closeColor()
    {
        GameObject.Find("BackgroundImg").GetComponent<SaveGam>().selectedPawnCanvas();
    }
}
