/*
 * Empty marker component; ShipBodyBehaviour finds it so it can parent spawned wreckage under it.
 */
using UnityEngine;

public class ShipWreckageContainer : MonoBehaviour
{
}
