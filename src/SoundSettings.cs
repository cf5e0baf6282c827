/*
 * Keeps a pair of on/off indicator objects for background music and for sound effects in step with
 * the audio mixer. On enable it asks AudioManager to Check, reads the two mixer volume parameters
 * and sets each bool from them. The toggle methods then flip the bool, swap the indicators and
 * call AudioManager's mute or unmute method.
 */
using UnityEngine;

public class SoundSettings : MonoBehaviour
{
    [SerializeField] private GameObject bgmOn;
    [SerializeField] private GameObject bgmOff;
    [SerializeField] private GameObject sfxOn;
    [SerializeField] private GameObject sfxOff;

    [SerializeField] private UnityEngine.Audio.AudioMixerGroup sfxMixer;
    [SerializeField] private UnityEngine.Audio.AudioMixerGroup bgmMixer;

    /// <summary>
    /// Cached on/off state; OnEnable overwrites whatever value was serialized.
    /// </summary>
    [SerializeField] private bool bgmIsOn;
    [SerializeField] private bool sfxIsOn;

    private void OnEnable()
    {
        float value = 0;
        float value1 = 0;

        AudioManager.instance.Check();
        sfxMixer.audioMixer.GetFloat("VolumeSFX", out value1);
        bgmMixer.audioMixer.GetFloat("VolumeBGM", out value);

        // Only an exact reading of -80 counts as muted; any other volume shows the on indicator.
        if (value == -80)
        {
            bgmIsOn = false;
            bgmOn.SetActive(false);
            bgmOff.SetActive(true);
        }
        else
        {
            bgmIsOn = true;
            bgmOn.SetActive(true);
            bgmOff.SetActive(false);
        }

        if(value1 == -80)
        {
            sfxIsOn = false;
            sfxOn.SetActive(false);
            sfxOff.SetActive(true);
        }
        else
        {
            sfxIsOn = true;
            sfxOn.SetActive(true);
            sfxOff.SetActive(false);
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Toggles from the cached bool rather than a fresh mixer read, so it depends on OnEnable
    /// having set bgmIsOn first; SFXOnOff follows the same pattern.
    /// </summary>
    public void BGMOnOff()
    {
        if (bgmIsOn)
        {
            bgmOn.SetActive(false);
            bgmOff.SetActive(true);
            AudioManager.instance.MuteBGM();
            this.bgmIsOn = false;
        }
        else
        {
            bgmOn.SetActive(true);
            bgmOff.SetActive(false);
            AudioManager.instance.UnMuteBGM();
            this.bgmIsOn = true;
        }
    }

    public void SFXOnOff()
    {
        if (sfxIsOn)
        {
            sfxOn.SetActive(false);
            sfxOff.SetActive(true);
            AudioManager.instance.MuteSFX();
            this.sfxIsOn = false;
        }
        else
        {
            sfxOn.SetActive(true);
            sfxOff.SetActive(false);
            AudioManager.instance.UnMuteSFX();
            this.sfxIsOn = true;
        }
    }
}
