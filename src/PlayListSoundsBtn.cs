/*
 * Forwards clicks to PlayBtnAudio on BackgroundImg; onclickBtn plays playBtn2, and onclickBtn2
 * plays playBtn1.
 */
using UnityEngine;

public class PlayListSoundsBtn : MonoBehaviour {

    public void onclickBtn()
    {
        GameObject.Find("BackgroundImg").GetComponent<PlayBtnAudio>().playBtn2();
    }

    public void onclickBtn2()
    {
        GameObject.Find("BackgroundImg").GetComponent<PlayBtnAudio>().playBtn1();
    }
}
