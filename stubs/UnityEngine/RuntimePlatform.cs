// Stand-in for Unity (UnityEngine): RuntimePlatform (LinuxPlayer is what Application.platform reports).
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsEditor = 7,
        LinuxPlayer = 13
    }
}
