/*
 * Requires a Light component on its object; its Start does nothing.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]

public class ShipLight : MonoBehaviour
{
	void Start()
	{
	}
}
