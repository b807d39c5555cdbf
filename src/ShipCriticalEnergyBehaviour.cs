/*
 * Plays a critical-energy effect: Play spins the object three full turns in 3.5 s with DOTween and
 * starts every listed particle system, and Stop halts them.
 */
using UnityEngine;
using DG.Tweening;

public class ShipCriticalEnergyBehaviour : MonoBehaviour
{
	public ParticleSystem[] ParticleSystems;

	void Awake() {
	}
	
	public void Play()
	{
		transform.DORotate(new Vector3(0.0f, 0.0f, -1080.0f), 3.5f, RotateMode.FastBeyond360);
		foreach (ParticleSystem emitter in ParticleSystems) {
			emitter.Play();
		}
	}

	public void Stop()
	{
		foreach (ParticleSystem emitter in ParticleSystems) {
			emitter.Stop();
		}
	}
}
