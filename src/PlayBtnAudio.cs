/*
 * Plays button click sounds on this object's AudioSource, loading the clip from Resources on each
 * call, and only while the AudioPlaySource on the main camera reports that effects are enabled.
 */
using UnityEngine;

public class PlayBtnAudio : MonoBehaviour
{
    public void playBtn1()
    {
        if (Camera.main.GetComponent<AudioPlaySource>().isEffects())
        {
            this.GetComponent<AudioSource>().clip = Resources.Load("Sound/button") as AudioClip;
            this.GetComponent<AudioSource>().Play();
        }
    }

    public void playBtn2()
    {
        if (Camera.main.GetComponent<AudioPlaySource>().isEffects())
        {
            this.GetComponent<AudioSource>().clip = Resources.Load("Sound/button2") as AudioClip;
            this.GetComponent<AudioSource>().Play();
        }
    }
}
