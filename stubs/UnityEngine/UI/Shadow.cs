// Stand-in for Unity (UnityEngine.UI): Shadow, a text effect whose colour is kept.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
        [field: SerializeField] public Color effectColor { get; set; }
    }
}
