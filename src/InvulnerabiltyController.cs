/*
 * Makes a newly started ship briefly invulnerable. Start disables collisions for the ship's own
 * layer and starts Blink, which switches between a near-transparent ship with no shield and full
 * visibility. After numberOfBlinks cycles it restores both sprites, turns collisions back on and
 * clears IsInvulnerable on ShipBehaviour.
 */
using System.Collections;
using UnityEngine;

public class InvulnerabiltyController : MonoBehaviour
{
    public SpriteRenderer ShipSpriteRenderer;
    public SpriteRenderer ShieldSpriteRenderer;
    public Collider2D ShieldCollider2D;
    /// <summary>
    /// Each blink takes two 0.2-second waits, so the default of 5 lasts about 2 seconds.
    /// </summary>
    public int numberOfBlinks = 5;

    private Arena _arena;
    private CollisionHandler _collisionHandler;
    private ShipBehaviour _shipBehaviour;
    private int _timesBlinked;

    private WaitForSeconds _flashWaitTime = new WaitForSeconds(0.2f);

    private void Start()
    {
        _arena = FindObjectOfType<Arena>();
        _collisionHandler = _arena.GetComponent<CollisionHandler>();
        _shipBehaviour = GetComponentInParent<ShipBehaviour>();

        StartCoroutine(Blink());
        DisableCollisions();
    }

    public void DisableCollisions()
    {
        _collisionHandler.DisableCollisionsForLayer(_layerID());
    }

    public void EnableCollisions()
    {
        _collisionHandler.EnableCollisionsForLayer(_layerID());
    }

    public void DisableSprites()
    {
        ShieldSpriteRenderer.enabled = false;
        // An alpha of 0.01 leaves the ship almost invisible while its renderer stays on.
        ShipSpriteRenderer.color = new Color(1f, 1f, 1f, 0.01f);
    }

    public void EnableSprites()
    {
        ShieldSpriteRenderer.enabled = true;
        ShipSpriteRenderer.color = new Color(1f, 1f, 1f, 1f);
    }

    private int _layerID()
    {
        // The layer name is LayerName followed by PlayerID, giving one layer per player.
        return LayerMask.NameToLayer(_shipBehaviour.LayerName + _shipBehaviour.PlayerID);
    }

    private IEnumerator Blink()
    {
        if (_timesBlinked >= numberOfBlinks)
        {
            EnableSprites();
            EnableCollisions();
            _shipBehaviour.IsInvulnerable = false;
            yield return null;
        }
        else
        {
            DisableSprites();
            yield return _flashWaitTime;
            EnableSprites();
            yield return _flashWaitTime;
            _timesBlinked++;
            // Each cycle starts a new copy of Blink, which checks the count again.
            StartCoroutine(Blink());
        }
    }
}
