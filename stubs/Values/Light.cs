// Stand-in for the Unity engine: UnityEngine.Light; nothing is lit, it keeps whether it is enabled.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
