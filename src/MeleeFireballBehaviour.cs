/*
 * Shows the melee fireball sprite and particles in the faction colour and holds them at the
 * rotation captured when Play runs. LateUpdate reapplies that rotation every frame, so the effect
 * keeps its heading while the ship under it turns.
 */
using UnityEngine;

public class MeleeFireballBehaviour : MonoBehaviour {
    public ParticleSystem[] ParticleSystems;
    public SpriteRenderer SpriteRenderer;
    public Transform ShipTransform;

    private Quaternion _rotation;

    private void Awake() {
        SpriteRenderer.enabled = false;
    }

    private void LateUpdate() {
        transform.rotation = _rotation;
    }

    public void SetColor(Color color) {
        SpriteRenderer.color = color;

        foreach (var system in ParticleSystems) {
            // startColor only affects particles emitted after this call.
            system.startColor = color;
        }
    }

    public void Play() {
        _rotation = ShipTransform.rotation;
        // The fixed heading is the ship's rotation at Play time, turned −90 degrees about z.
        _rotation = Quaternion.Euler(_rotation.eulerAngles.x,_rotation.eulerAngles.y,_rotation.eulerAngles.z -90);
        SpriteRenderer.enabled = true;

        foreach(var system in ParticleSystems) {
            system.Play();
        }
    }

    public void Stop() {
        SpriteRenderer.enabled = false;

        foreach (var system in ParticleSystems) {
            system.Stop();
        }
    }
}
