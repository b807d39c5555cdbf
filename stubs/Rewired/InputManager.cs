// Stand-in for Rewired (Rewired): the InputManager component that the Rewired prefab carries.
// When it wakes (and Rewired is not yet initialised) it creates the players and controllers of
// ReInput and keeps itself across scene loads; its Update advances Rewired's clock and the mouse
// activity time.
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        void Awake()
        {
            if (ReInput.players != null)
            {
                enabled = false;
                return;
            }
            DontDestroyOnLoad(gameObject);
            ReInput.Initialize();
        }

        void Update() => ReInput.Tick();
    }
}
