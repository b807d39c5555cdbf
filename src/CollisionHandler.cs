/*
 * Records the physics layer of each player and bot ship from spawn events. Callers can then switch
 * collisions on or off between one ship layer and every other recorded ship layer. Listeners are
 * added on enable and removed on disable so the list only grows while this component is active.
 */
using System.Collections.Generic;
using Braridex;
using UnityEngine;

public class CollisionHandler : MonoBehaviour
{
    public List<int> ShipLayerIDsInScene;

    private void OnEnable()
    {
        Events.instance.AddListener<PlayerSpawnedEvent>(HandleOnPlayerSpawned);
        Events.instance.AddListener<BotSpawnedEvent>(HandleOnBotSpawned);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<PlayerSpawnedEvent>(HandleOnPlayerSpawned);
        Events.instance.RemoveListener<BotSpawnedEvent>(HandleOnBotSpawned);
    }

    public void DisableCollisionsForLayer(int layerID)
    {
        for (int i = 0; i < ShipLayerIDsInScene.Count; i++)
        {
            // The layer's pairing with itself is left unchanged, so only collisions against other
            // ship layers are ignored.
            if (layerID != ShipLayerIDsInScene[i])
                Physics2D.IgnoreLayerCollision(ShipLayerIDsInScene[i], layerID, true);
        }
    }

    public void EnableCollisionsForLayer(int layerID)
    {
        for (int i = 0; i < ShipLayerIDsInScene.Count; i++)
        {
            if (layerID != ShipLayerIDsInScene[i])
                Physics2D.IgnoreLayerCollision(ShipLayerIDsInScene[i], layerID, false);
        }
    }

    private void _addShipLayer(ShipBehaviour shipBehaviour)
    {
        // The layer name is the ship's LayerName with its PlayerID appended. NameToLayer returns
        // -1 when no such layer exists.
        int shipLayerID = LayerMask.NameToLayer(shipBehaviour.LayerName + shipBehaviour.PlayerID);
        ShipLayerIDsInScene.Add(shipLayerID);
    }

    private void HandleOnPlayerSpawned(PlayerSpawnedEvent e)
    {
        ShipBehaviour shipBehaviour = e.PlayerGameObject.GetComponent<ShipBehaviour>();
        _addShipLayer(shipBehaviour);
    }

    private void HandleOnBotSpawned (BotSpawnedEvent e)
    {
        ShipBehaviour shipBehaviour = e.BotGameObject.GetComponent<ShipBehaviour>();
        _addShipLayer(shipBehaviour);
    }
}
