using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leader effects of a deathmatch ship: randomly coloured particles while it leads, and a burst
/// that plays once until the flag is cleared again.
/// </summary>
public class LeadPlayerBehaviour : MonoBehaviour
{
  public List<ParticleSystem> RandomColorParticleSystems = new List<ParticleSystem>();
  public ParticleSystem BurstParticleSystem;

  private bool _burstAlreadyPlayed;

  public void SetBurstAlreadyPlayed(bool burstAlreadyPlayed)
  {
    _burstAlreadyPlayed = burstAlreadyPlayed;
  }

  public void EnableAllRandomParticleColors()
  {
    foreach (var particles in RandomColorParticleSystems) {
      particles.Play();
    }
  }

  public void DisableAllRandomParticleColors()
  {
    foreach (var particles in RandomColorParticleSystems) {
      particles.Stop();
    }
  }

  public void PlayParticleBurst()
  {
    if (_burstAlreadyPlayed) {
      return;
    }
    BurstParticleSystem.Play();
    _burstAlreadyPlayed = true;
  }
}
