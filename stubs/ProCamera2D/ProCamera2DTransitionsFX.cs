// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the screen transitions extension.
// Presentation only: with no renderer, the transitions do nothing.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DTransitionsFX : MonoBehaviour
    {
        public void TransitionEnter() { }

        public void TransitionExit() { }
    }
}
