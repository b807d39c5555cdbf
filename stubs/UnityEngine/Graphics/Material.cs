// Stand-in for Unity (UnityEngine): Material, a blank placeholder (new Material()); shader values are ignored.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture { get; set; }

        public void SetColor(string name, Color value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }
    }
}
