/*
 * Every frame, sets the arrow rotation to what LookAt2D returns for the world origin.
 */
using Braridex;
using UnityEngine;

public class PlayerMarkerArrows : MonoBehaviour
{
    private void Update()
    {
        transform.rotation = transform.LookAt2D(Vector3.zero);
    }
}
