// Stand-in for UnityEngine.Audio.AudioMixerGroup: a group that points at its mixer (a blank mixer if none was given).
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        AudioMixer mixer;

        public AudioMixerGroup() { }

        public AudioMixer audioMixer
        {
            get { if (mixer == null) mixer = new AudioMixer(); return mixer; }
            set { mixer = value; }
        }
    }
}
