// Stand-in for Unity (UnityEngine): ScriptableObject, the base of data assets.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
