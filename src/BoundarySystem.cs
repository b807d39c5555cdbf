/*
 * Gives each spawned player an edge marker. The marker is instantiated, linked to the player and
 * to the render texture at the player's ID, then parented under this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoundarySystem : MonoBehaviour
{
    public GameObject PlayerMarkerGameObject;
    public List<RenderTexture> RenderTextures;

    private void OnEnable()
    {
        Events.instance.AddListener<PlayerSpawnedEvent>(HandleOnPlayerSpawned);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<PlayerSpawnedEvent>(HandleOnPlayerSpawned);
    }

    private void HandleOnPlayerSpawned(PlayerSpawnedEvent e)
    {
        GameObject player = e.PlayerGameObject;
        int playerID = e.PlayerID;

        GameObject playerMarker = Instantiate(PlayerMarkerGameObject);
        PlayerMarker playerMarkerScript = playerMarker.GetComponent<PlayerMarker>();

        // The player ID is used directly as an index, so RenderTextures needs an entry for every
        // ID that can spawn.
        playerMarkerScript.InitPlayerMarker(player, playerID, RenderTextures[playerID]);
        playerMarker.transform.SetParent(transform);
    }
}
