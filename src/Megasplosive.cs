/*
 * One explosion instance. It scales its shockwave and fire particle speeds from ExplosionMaxRadius
 * and pushes each object that reports a shockwave hit once. It turns off fire collision messages
 * after one second and fades its light after LightFadeDelay. Radius, force, origin and last hitter
 * are filled in by MegasplosiveSpawner just after instantiation.
 */
using UnityEngine;
using System.Collections.Generic;
using Braridex;
using DG.Tweening;

[RequireComponent (typeof(MegasplosiveEffect))]
public class Megasplosive : MonoBehaviour
{
    [HideInInspector]
    public float ExplosionMaxRadius;
    [HideInInspector]
    public float ExplosionForce;

    public ParticleSystem ShockwavePS;
    public ParticleSystem FirePS;
    public ParticleSystem FireAlwaysVisiblePS;
    public MegasplosiveSpawner.Origins Origin;
    private ParticleSystem.CollisionModule collisionModule;
    /// <summary>
    /// Objects already pushed; ApplyShockwave checks this so each object gets the shockwave only
    /// once.
    /// </summary>
    public List<GameObject> CollidedObjects = new List<GameObject>();

    public int LastHitPlayerID = -1;
    public float LightFadeDelay = 1.2f;

    private LightFader _lightFader;
    private float _disableCollisionsDelay = 1.0f;

    public void Awake () {
    }

    public void Start () {
      _lightFader = GetComponent<LightFader>();
      // The spawner calls StartShockwaveAndFire before Start runs. The delayed FadeOut reads
      // _lightFader only when it fires, by which time this line has set it.
      StartShockwaveAndFire();
    }

    public void StartShockwaveAndFire ()
    {
        // Shockwave Property Overrides 
        _modifyShockwavePS();

        // Fire Property Overrides 
        _modifyFirePS();

        // FireAlwaysVisible Property Overrides
        _modifyFireAlwaysVisiblePS();

        this.InvokeLater(_disableCollisionsDelay, () =>
        {
            // ParticleSystem module structs write through to their system, so changing this copy
            // still affects FirePS.
            var collisionModule = FirePS.collision;
            collisionModule.sendCollisionMessages = false;
            return;
        });

        this.InvokeLater(LightFadeDelay, () =>
        {
            _lightFader.FadeOut();
            return;
        });
    }

    public void ApplyShockwave (GameObject gameObject, Rigidbody2D _rigidbody)
    {
        if (CollidedObjects.Contains(gameObject)) return;

        Vector2 explosionPosition = transform.position;
        var explosionMaxRadius = ExplosionMaxRadius;

        // ExplosionForce is doubled before use, and the radius limits the push.
        _rigidbody.NewAddExplosionForce(ExplosionForce * 2, explosionPosition, explosionMaxRadius);

        _addCollidedObject(gameObject);
    }

    private void _addCollidedObject(GameObject gameObject)
    {
        if (!CollidedObjects.Contains(gameObject))
        {
            CollidedObjects.Add(gameObject);
        }
    }

    private void _modifyShockwavePS()
    {
        // Speeds scale with radius: radius 12 gives 27.6 here, 21.6 for the fire and 6 for the
        // always-visible fire.
        ShockwavePS.startSpeed = ExplosionMaxRadius * 2.3f;
    }

    private void _modifyFirePS()
    {
        FirePS.startSpeed = ExplosionMaxRadius * 1.8f;
    }

    private void _modifyFireAlwaysVisiblePS()
    {
        FireAlwaysVisiblePS.startSpeed = ExplosionMaxRadius * 0.5f;
    }
}
