using UnityEngine;

/// <summary>
/// A cutscene's speech bubble: its TextMesh shows the line strKey of the "Dialog" category in
/// chapter strChap, and its Animation plays its default clip, paused and resumed with the cutscene.
/// </summary>
public class BubbleText : MonoBehaviour
{
    public string strKey;
    public string strChap;

    public void Play()
    {
        GetComponent<TextMesh>().text = Singleton<TextManager>.Instance.GetText(strKey, "Dialog", strChap);
        animation.Play();
        // At its normal speed, though the last run ended paused.
        UnPause();
    }

    public void Pause()
    {
        animation[animation.clip.name].speed = 0;
    }

    public void UnPause()
    {
        animation[animation.clip.name].speed = 1;
    }
}
