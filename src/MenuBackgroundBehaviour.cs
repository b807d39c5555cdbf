/*
 * Holds inspector references to menu background asteroid and ship objects; Start does nothing.
 */
using UnityEngine;

public class MenuBackgroundBehaviour : MonoBehaviour
{
    public GameObject AsteroidsGameObject;
    public GameObject PurpleShipGameObject;
    public GameObject TealShipGameObject;

    void Start()
    {
    }
}
