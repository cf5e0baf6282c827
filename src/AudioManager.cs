/*
 * Keeps a persistent audio controller that applies saved BGM and SFX volumes to two mixers at
 * start. Each channel switches between -80 for mute and 0 for unmute, and the same value goes to
 * PlayerPrefs so Check restores it on the next launch.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;
    [SerializeField] private AudioMixer bgmMixer;
    [SerializeField] private AudioMixer sfxMixer;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    public void Start()
    {
        Check();
    }
    public void Check()
    {
        // With no saved key GetFloat returns 0, so a first run starts unmuted.
        bgmMixer.SetFloat("VolumeBGM", PlayerPrefs.GetFloat("VolumeBGM"));
        sfxMixer.SetFloat("VolumeSFX", PlayerPrefs.GetFloat("VolumeSFX"));
    }
    public void MuteBGM()
    {
        
        bgmMixer.SetFloat("VolumeBGM", -80);
        PlayerPrefs.SetFloat("VolumeBGM", -80);
        PlayerPrefs.Save();
    }
    public void UnMuteBGM()
    {
        bgmMixer.SetFloat("VolumeBGM", 0);
        PlayerPrefs.SetFloat("VolumeBGM", 0);
        PlayerPrefs.Save();
    }
    public void MuteSFX()
    {
        sfxMixer.SetFloat("VolumeSFX", -80);
        PlayerPrefs.SetFloat("VolumeSFX", -80);
        PlayerPrefs.Save();
    }
    public void UnMuteSFX()
    {
        sfxMixer.SetFloat("VolumeSFX", 0);
        PlayerPrefs.SetFloat("VolumeSFX", 0);
        PlayerPrefs.Save();
    }
}
