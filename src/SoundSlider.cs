using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Binds one slider to either the music or the effects volume in SoundEffectsHelper.
/// </summary>
public class SoundSlider : MonoBehaviour
{
    public Slider slider;
    public bool bgm;
    // Start is called before the first frame update
    void Start()
    {
        // Fills the slider from the stored volume so it shows the value kept across scenes.
        if (bgm)
        {
            slider.value = SoundEffectsHelper.Instance.bgmVol;
        }
        else
        {
            slider.value = SoundEffectsHelper.Instance.sfxVol;
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetSFXVolume()
    {
        SoundEffectsHelper.Instance.sfxVol = slider.value;
    }

    public void SetBGMVolume()
    {

        SoundEffectsHelper.Instance.bgmVol = slider.value;
    }

}
