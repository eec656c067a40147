// Stand-in for Unity's AudioSource (Unity engine): a component that plays sound; nothing is heard here.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
    }
}
