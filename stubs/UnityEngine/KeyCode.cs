// Stand-in for Unity (UnityEngine): KeyCode, the keys src/ reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        Plus = 43,
        Minus = 45,
        Equals = 61
    }
}
