// Stand-in for Unity (UnityEngine): Sprite, a blank placeholder (new Sprite { name = ... }).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
