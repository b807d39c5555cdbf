// Stand-in for Unity (UnityEngine): CanvasGroup, its alpha kept (DOTween's DOFade drives it).
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [field: SerializeField] public float alpha { get; set; } = 1f;
    }
}
