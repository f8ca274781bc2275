// Stand-in for UnityEngine.AudioClip (engine stand-in; no Unity here): a name and a length, no samples. A placeholder from Resources lasts 0 s; Create makes one with a length.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // Unity has no public constructor; Resources' placeholders need one.
        public AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // Unlike Unity, stream is ignored and no sample data is made.
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            return clip;
        }
    }
}
