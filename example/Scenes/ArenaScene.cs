/*
 * Assembles the arena scene in code. It creates a bounded ProCamera2D camera, an event system, the
 * Arena object with its boundaries per player count, and one GameObject for each game system. Each
 * system is wired to prefabs from ArenaPrefabs.Current and to assets, clips and the other systems.
 * Build reads Current first, so the prefab set is rebuilt if a Reset destroyed it. Systems that
 * refer to one another get those references as soon as both exist. The survival canvas and storm
 * bars come last.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.EventSystems;
using static Example.ArenaPrefabs;

namespace Example
{
    public static class ArenaScene
    {
        /// <summary>
        /// A 16:9 box centred on the origin. Box(160f) spans x -160 to 160 and y -90 to 90;
        /// Box(120f) spans ±120 by ±67.5.
        /// </summary>
        static Boundary2D Box(float halfWidth) =>
            new Boundary2D { Left = -halfWidth, Right = halfWidth, Top = halfWidth * 9f / 16f, Bottom = -halfWidth * 9f / 16f };

        public static void Build()
        {
            var prefabs = Current;

            var camera = GameObjectBuilder.Camera();
            camera.gameObject.AddComponent<ProCamera2D>();
            camera.gameObject.AddComponent<ProCamera2DTransitionsFX>();
            camera.gameObject.AddComponent<ProCamera2DShake>();
            var limits = camera.gameObject.AddComponent<ProCamera2DNumericBoundaries>();
            // The camera is bounded by the four-player box, the largest of the three.
            var box4 = Box(160f);
            (limits.LeftBoundary, limits.RightBoundary, limits.TopBoundary, limits.BottomBoundary) = (box4.Left, box4.Right, box4.Top, box4.Bottom);
            // Written onto the shared prefab, not an instance, so the field is already set when
            // BoundarySystem receives the prefab below.
            prefabs.PlayerMarker.GetComponent<PlayerMarker>().BoundarySystemCamera = camera;
            Go("EventSystem").AddComponent<EventSystem>();

            var arenaObject = Go("Arena");
            var arena = arenaObject.AddComponent<Arena>();
            arena.ArenaBoundary2Player = Box(120f);
            arena.ArenaBoundary3Player = Box(140f);
            arena.ArenaBoundary4Player = box4;
            arena.ArenaCursorTexture = new Texture2D { name = "Arena Cursor" };
            // The collision handler starts with an empty list of ship layer IDs.
            arenaObject.AddComponent<CollisionHandler>().ShipLayerIDsInScene = new List<int>();
            arenaObject.AddComponent<ArenaAnalytics>();
            var bots = Go("BotSpawningSystem", arenaObject).AddComponent<BotSpawningSystem>();
            bots.ShipPrefab = prefabs.Ship;
            bots.ShipScriptableObjects = Assets.Ships;
            bots.EnemyFactionScriptableObject = Assets.Faction("Gold");

            var scoring = Go("Scoring System");
            scoring.AddComponent<DeathmatchScoringSystem>();
            scoring.AddComponent<SurvivalScoringSystem>();
            var asteroids = Go("AsteroidSystem").AddComponent<AsteroidSystem>();
            asteroids.AsteroidPrefab = prefabs.Asteroid;
            // The container is a separate root object. The health pools assigned next grow by 8
            // per extra player: 36, 44 and 52.
            asteroids.AsteroidContainer = Go("Asteroids");
            (asteroids.MaxAsteroidHealthPool2Player, asteroids.MaxAsteroidHealthPool3Player, asteroids.MaxAsteroidHealthPool4Player) = (36, 44, 52);
            var storms = Clips(Go("AsteroidStormSystem").AddComponent<AsteroidStormSystem>());
            storms.AsteroidSystem = asteroids;
            // Before the players' spawning, which fills the field: the asteroid pool is made in Start.
            var spawning = Clips(Go("PlayerSpawningSystem").AddComponent<PlayerSpawningSystem>());
            spawning.ShipPrefab = prefabs.Ship;

            Go("WarshipSpawningSystem").AddComponent<WarshipSpawningSystem>().WarshipPrefab = prefabs.Warship;
            var boundary = Go("BoundarySystem").AddComponent<BoundarySystem>();
            boundary.PlayerMarkerGameObject = prefabs.PlayerMarker;
            // Range(1, 4) yields 1 to 4: one render texture per player, named Player 1 to Player
            // 4.
            boundary.RenderTextures = Enumerable.Range(1, 4).Select(i => new RenderTexture { name = "Player " + i }).ToList();
            Go("SelfDestructSystem").AddComponent<SelfDestructSystem>();
            Go("Ship Wreckage").AddComponent<ShipWreckageContainer>();
            var ghosts = Go("Ghost Trails").AddComponent<ShipGhostTrailSystem>();
            ghosts.ShipGhostTrailRendererPrefab = prefabs.Ghost;
            // The ghost trail system is its own container.
            ghosts.ShipGhostTrailRendererContainer = ghosts.gameObject;

            var music = Go("MusicSystem").AddComponent<MusicSystem>();
            music.AudioMixer = Assets.Mixer;
            music.ArenaTunes = new List<AudioClip> { Art.Clip("Arena Tune A", 120f), Art.Clip("Arena Tune B", 100f) };
            music.TenseTune = Art.Clip("Tense Tune", 60f);
            var suddenDeath = Clips(Go("SuddenDeathSystem").AddComponent<SuddenDeathSystem>());
            // Sudden death drives the same MusicSystem built just above.
            suddenDeath.MusicSystem = music;
            ArenaCanvases.PauseSystem();

            var background = Go("Background").AddComponent<BackgroundMatrixSystem>();
            background.Environments = Assets.Environments;
            // Four plain tile renderers under the background, named Tile 1 to Tile 4.
            for (int i = 1; i <= 4; i++) Go("Tile " + i, background.gameObject).AddComponent<SpriteRenderer>();
            background.CloudParticleSystem = Particles("Clouds", background.gameObject, true);
            background.CloudParticleSystem.gameObject.AddComponent<ParticleSystemRenderer>().material = Art.Material("Clouds");
            var clouds = Go("Cloud Particles").AddComponent<CloudParticlesConfig>();
            clouds.LitCloud = Particles("Lit Cloud", clouds.gameObject, true).gameObject;

            arena.SurvivalArenaCanvas = ArenaCanvases.Build(prefabs);
            // The survival canvas uses the same prefab set. The storm bars are then assigned in
            // the order top, right, bottom, left.
            var bars = Go("Storm Bars");
            (storms.FlashingBarTopImage, storms.FlashingBarRightImage, storms.FlashingBarBottomImage, storms.FlashingBarLeftImage) =
                (ArenaCanvases.Bar("Top", bars), ArenaCanvases.Bar("Right", bars), ArenaCanvases.Bar("Bottom", bars), ArenaCanvases.Bar("Left", bars));
        }
    }
}
