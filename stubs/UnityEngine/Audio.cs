// Stand-in for Unity's audio (Unity engine): an audio source on a machine without sound output;
// playing it sounds nothing.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void Play()
        {
        }
    }
}
