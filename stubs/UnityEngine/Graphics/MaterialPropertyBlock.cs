// Stand-in for Unity (UnityEngine): MaterialPropertyBlock (shader values are not rendered; ignored).
namespace UnityEngine
{
    public sealed class MaterialPropertyBlock
    {
        public void SetFloat(string name, float value)
        {
        }

        public void SetColor(string name, Color value)
        {
        }
    }
}
