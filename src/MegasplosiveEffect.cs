using UnityEngine;

/// <summary>
/// Marks the megasplosion's visual add-on, which Megasplosive requires; it has no logic of its own.
/// </summary>
public class MegasplosiveEffect : MonoBehaviour
{
}
