/*
 * Creates explosions. Spawn plays the sound, vibration, screen shake and camera effects, then
 * instantiates the explosion prefab. It copies this spawner's origin, last hitter, radius, force
 * and fire colour into the new explosion. Callers set those fields before each Spawn, since every
 * explosion takes the values current at that moment.
 */
using UnityEngine;                                                                                                															

public class MegasplosiveSpawner : MonoBehaviour                
{                                                                                                                                                                 
    [HideInInspector]                                                                                                                                              
    public float ExplosionMaxRadius;                                                                                                                     
    [HideInInspector]
    public float ExplosionForce;
    public Color Color;
    public GameObject MegasplosivePrefab;
    public AudioClip MegasplosiveClip;
    public Origins Origin;
    public int LastHitPlayerID = -1;

    /// <summary>
    /// Tags what caused an explosion; the tag is copied onto each Megasplosive.
    /// </summary>
    public enum Origins
    {                              
        Default,					
        Critical,					
        ExplosiveAsteroid,			
        Warship	
    }                                              

    public void Start () {
      // Inspector assignments take precedence; the Resources paths are used only when nothing is
      // assigned.
      if (MegasplosivePrefab == null)
        MegasplosivePrefab = Resources.Load<GameObject>("Prefabs/Megasplosive");

      if (MegasplosiveClip == null)
        MegasplosiveClip = Resources.Load<AudioClip>("Audio/Sfx/new-megasplosive");
    }                                                                                                                                            

    /// <summary>
    /// The zero-vector default stands for "no position", so a call aimed at the world origin also
    /// falls back to this object's position.
    /// </summary>
    public void Spawn (Vector3 spawnPosition = new Vector3())
    {
          // Default position
          if (spawnPosition == new Vector3())
          {
              spawnPosition = transform.position;
          }

          // The sound plays at the spawner's position, even when the explosion is placed
          // elsewhere.
          AudioHandler.PlayClipAt(MegasplosiveClip, transform.position, true, "Explosions");
          RewiredVibrationService.Vibrate(0.4f, 0.8f);
          ScreenShakeHandler.Shake(ScreenShakeHandler.Preset.Huge);
          AstervoidCameraEffects.Bloomingtons(0.35f, 0.8f);
          AstervoidCameraEffects.BringTheNoise(1.2f, 1.1f);

          // The new object's Start runs later, so StartShockwaveAndFire below already sees the
          // copied values.
          var megasplosiveGameObject = (GameObject) Instantiate(MegasplosivePrefab, spawnPosition, Quaternion.identity);
          var megasplosive = megasplosiveGameObject.GetComponent<Megasplosive>();
          megasplosive.Origin = Origin;
          megasplosive.LastHitPlayerID = LastHitPlayerID;
          megasplosive.ExplosionMaxRadius = ExplosionMaxRadius;
          megasplosive.ExplosionForce = ExplosionForce;
          megasplosive.FirePS.startColor = Color;
          megasplosive.StartShockwaveAndFire();
    }        
}
