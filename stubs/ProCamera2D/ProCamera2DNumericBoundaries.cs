// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the numeric boundaries extension,
// four world-space limits that the ProCamera2D stand-in frames.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public float LeftBoundary;
        public float RightBoundary;
        public float TopBoundary;
        public float BottomBoundary;
    }
}
