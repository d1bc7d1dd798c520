/*
 * Restores the mute flag and two volumes from PlayerPrefs into the background and pop AudioSources
 * and their UI, and writes every change back. The music button mutes or unmutes both sources
 * together. The background volume is kept as a quarter of its slider value, and the pop volume as
 * the slider value itself. Moving the pop slider plays a sample pop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    [Header("UI stuffs")]
    [SerializeField]
    private Sprite soundOnSprite;

    [SerializeField]
    private Sprite muteSprite;

    [SerializeField]
    private Button button;

    [SerializeField]
    private Slider soundSlider;

    [SerializeField]
    private Slider popSlider;

    [Header("Audio stuffs"),Space(1f)]
    [SerializeField]
    private AudioSource audioBackground;

    [SerializeField]
    private AudioSource audioPop;

    [Range(0.0f, 1.0f)]
    private float soundVolume;

    [Range(0.0f, 1.0f)]
    private float popVolume;

    private bool musicWork;
    private int timeTo = -1;

    private void Awake()
    {
        // Missing keys are created from defaults: sound is on, and each volume is taken from its
        // AudioSource's inspector setting.
        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetInt("music", 1);
            musicWork = true;
        }
        else
        {
            musicWork = PlayerPrefs.GetInt("music") == 1;
        }


        audioBackground.mute = !musicWork;
        audioPop.mute = !musicWork;
        button.GetComponent<Image>().sprite = musicWork ? soundOnSprite : muteSprite;

        if (!PlayerPrefs.HasKey("soundV"))
        {
            soundVolume = audioBackground.volume;
            PlayerPrefs.SetFloat("soundV", soundVolume);
        }
        else
        {
            soundVolume = PlayerPrefs.GetFloat("soundV");
            audioBackground.volume = soundVolume;
        }
        // The volume is stored as a quarter of the slider value.
        soundSlider.value = soundVolume * 4f;

        if (!PlayerPrefs.HasKey("popV"))
        {
            popVolume = audioPop.volume;
            PlayerPrefs.SetFloat("popV", popVolume);
        }
        else
        {
            popVolume = PlayerPrefs.GetFloat("popV");
            audioPop.volume = popVolume;
        }

        popSlider.value = popVolume;
    }

    /// <summary>
    /// Flips the flag, stores it as 1 or 0 and swaps the button sprite.
    /// </summary>
    public void ChangeMusic()
    {
        if (musicWork)
        {
            musicWork = false;
            PlayerPrefs.SetInt("music", 0);
            button.GetComponent<Image>().sprite = muteSprite;
        }
        else
        {
            musicWork = true;
            PlayerPrefs.SetInt("music", 1);
            button.GetComponent<Image>().sprite = soundOnSprite;
        }

        audioBackground.mute = !musicWork;
        audioPop.mute = !musicWork;
    }

    public void ChangeSoundVolume()
    {
        soundVolume = soundSlider.value;
        // A slider value of 2 stores and applies 0.5.
        soundVolume /= 4f;
        PlayerPrefs.SetFloat("soundV", soundVolume);
        audioBackground.volume = soundVolume;
    }

    public void ChangePopVolume()
    {

        popVolume = popSlider.value;
        PlayerPrefs.SetFloat("popV", popVolume);
        audioPop.volume = popVolume;
        // Cancels any pending sample, so dragging the slider plays one pop 0.5 s after the last
        // change.
        StopAllCoroutines();
        StartCoroutine(SamplePop());
    }

    private IEnumerator SamplePop()
    {
        // Counts unscaled time, so it still fires while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(0.5f);
        PlayPop();
    }

    public void PlayPop()
    {
        audioPop.Play();
    }
}
