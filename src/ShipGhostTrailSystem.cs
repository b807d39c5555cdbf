/*
 * Spawns ghost trail images from a pool of 36 created at Start. Each ghost is parented to the
 * container, placed at the ship's position, rotated 90 degrees less on z than the ship, and then
 * initialized and shown.
 */
using UnityEngine;

public class ShipGhostTrailSystem : MonoBehaviour
{
	public GameObject ShipGhostTrailRendererPrefab;
	public GameObject ShipGhostTrailRendererContainer;

	void Start()
	{
		ShipGhostTrailRendererPrefab.CreatePool(36);
	}
	
	public void SpawnGhostTrailRendererAt(Transform shipTransform, Sprite shipSprite)
	{
		GameObject ghost = ShipGhostTrailRendererPrefab.Spawn();
		ghost.transform.parent = ShipGhostTrailRendererContainer.transform;
		ghost.transform.position = shipTransform.position;
		ghost.transform.rotation = Quaternion.Euler(shipTransform.rotation.eulerAngles.x, shipTransform.rotation.eulerAngles.y, shipTransform.rotation.eulerAngles.z - 90.0f);
		var ghostScript = ghost.GetComponent<ShipGhostTrailRenderer>();
		ghostScript.Init(shipSprite);
		ghostScript.Show();
	}
}
