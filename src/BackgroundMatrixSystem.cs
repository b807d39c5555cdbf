/*
 * Sets up the arena backdrop for one environment and slowly drifts it across the screen. OnEnable
 * picks an environment, either at random or the one matching the game's current setting, and
 * spawns that environment's extra objects. It then applies the environment's ambient colours,
 * cloud tint and sprite colours. Finally it places the backdrop at one of four corner positions
 * and tweens it toward another. The child renderers and the corner list are filled at the top of
 * OnEnable because every later step reads them.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class BackgroundMatrixSystem : MonoBehaviour {
    public ParticleSystem CloudParticleSystem;
    public List<EnvironmentScriptableObject> Environments;

    private EnvironmentScriptableObject _currentEnvironment;
    /// <summary>
    /// The four candidate corners. Start and end are each picked from indexes 0 to 3 independently,
    /// so the drift can start and end at the same corner.
    /// </summary>
    private List<Vector2> _backgroundPositions = new List<Vector2>();
    private SpriteRenderer[] _spriteRenderers;

    private void OnEnable()
    {
        _currentEnvironment = _findCurrentEnvironment();
        _spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        _backgroundPositions.Add(new Vector2(58, -123));
        _backgroundPositions.Add(new Vector2(-51, -123));
        _backgroundPositions.Add(new Vector2(-51, -92));
        _backgroundPositions.Add(new Vector2(58, -92));
        Instantiate(_currentEnvironment.EnvironmentSpecificObjectsPrefab, _currentEnvironment.EnvironmentSpecificObjectsPosition, Quaternion.identity);
        _assignSceneLighting();
        _assignBackgroundImageToSpriteRenderers();
        _assignBackgroundMatrixStartingVector();
        _startAnimatingBackgroundMatrix();
    }

    private EnvironmentScriptableObject _findCurrentEnvironment()
    {
        if (Game.instance.CurrentEnvironment == Game.Environment.Random)
        {
            // The int overload excludes the upper bound, so the index stays within 0 to Count-1.
            var randomEnvironmentIndex = Random.Range(0, Environments.Count);
            return Environments[randomEnvironmentIndex];
        }

        // Matches each asset's EnvironmentName against the enum value's name; LINQ's First throws
        // if no asset has that name.
        var currentEnvironment = Environments.First((EnvironmentScriptableObject env) => env.EnvironmentName == Game.instance.CurrentEnvironment.ToString());
        return currentEnvironment;
    }

    private void _assignBackgroundMatrixStartingVector()
    {
        transform.localPosition = _findStartVector();
    }

    private void _assignBackgroundImageToSpriteRenderers()
    {
        foreach(var spriteRenderer in _spriteRenderers)
        {
            spriteRenderer.sprite = _currentEnvironment.BackgroundImage;
        }
    }

    private void _assignSceneLighting()
    {
        // Sky Color
        RenderSettings.ambientSkyColor = _currentEnvironment.SkyColor;
        // Equator Color
        RenderSettings.ambientEquatorColor = _currentEnvironment.EquatorColor;
        // Cloud Particle System
        CloudParticleSystem.GetComponent<ParticleSystemRenderer>().material.SetColor("_TintColor", _currentEnvironment.CloudParticlesColor);
        // Tints every background sprite. This relies on _spriteRenderers having been filled before
        // this call in OnEnable.
        foreach (var spriteRenderer in _spriteRenderers)
        {
            spriteRenderer.color = _currentEnvironment.BGSpriteColor;
        }
    }

    private Vector2 _findEndVector()
    {
        float randomVectorNumber = Random.value;
        // Quarter bands: a roll of 0.6 misses the first two checks and returns corner 2. Roughly a
        // quarter of rolls land on each corner.
        if (randomVectorNumber < 0.25f)
        {
            return _backgroundPositions[0];
        }

        if (randomVectorNumber > 0.25 && randomVectorNumber < 0.50f)
        {
            return _backgroundPositions[1];
        }

        if (randomVectorNumber > 0.5 && randomVectorNumber < 0.75f)
        {
            return _backgroundPositions[2];
        }

        return _backgroundPositions[3];
    }

    private Vector2 _findStartVector()
    {
        // Uses the same quarter bands as _findEndVector, rolled separately.
        float randomVectorNumber = Random.value;
        if (randomVectorNumber < 0.25f)
        {
            return _backgroundPositions[0];
        }

        if (randomVectorNumber > 0.25 && randomVectorNumber < 0.50f)
        {
            return _backgroundPositions[1];
        }

        if (randomVectorNumber > 0.5 && randomVectorNumber < 0.75f)
        {
            return _backgroundPositions[2];
        }

        return _backgroundPositions[3];
    }

    private void _startAnimatingBackgroundMatrix()
    {
        // Moves the world position toward the chosen corner over 350 seconds; the true argument
        // snaps the tween to whole units.
        transform.DOMove(_findEndVector(), 350f, true);
    }
}
