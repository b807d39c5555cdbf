// Stand-in for Unity (UnityEngine): Texture, Texture2D and RenderTexture, blank placeholders (new Texture2D()).
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
    }
}
