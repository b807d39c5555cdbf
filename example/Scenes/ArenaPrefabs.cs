/*
 * Builds every arena prefab in code and keeps the finished set in one shared instance. Current
 * returns the cached set while its Ship prefab is still alive, and otherwise runs the constructor
 * again. The constructor creates each prefab through EngineHost.CreatePrefab in dependency order:
 * parts that other prefabs refer to (explosion, wreckage, projectiles) come before the ship and
 * warship that store them. Small static helpers add child objects, particle systems, sprites and
 * blank audio clips. The instance helpers also need the four materials, which field initialisers
 * load before the constructor body runs. Scene builders read the prefabs through the public
 * readonly fields.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    // The Arena's prefabs, made once after each EngineHost.Reset (Reset destroys prefabs too).
    public sealed class ArenaPrefabs
    {
        /// <summary>
        /// The last set built; only Current assigns it.
        /// </summary>
        static ArenaPrefabs _current;

        /// <summary>
        /// A destroyed Unity object compares false, so once a Reset has removed the Ship prefab
        /// this test fails and a fresh set is built and cached. Ship is the only prefab checked.
        /// </summary>
        public static ArenaPrefabs Current => _current != null && _current.Ship ? _current : _current = new ArenaPrefabs();

        /// <summary>
        /// Field initialisers run before the constructor body, so these materials already exist
        /// when MakeShip, MakeWarship and AsteroidSprite read them.
        /// </summary>
        readonly Material DefaultMaterial = Art.Material("Sprite Default");
        readonly Material WhiteOpaque = Art.Material("White Opaque");
        readonly Material RedOpaque = Art.Material("Red Opaque");
        readonly Material Outline = Art.Material("Sprite Outline");
        public readonly GameObject Megasplosive, ShipExplosion, ShipWreckage, Laser, Missile, Ship;
        public readonly GameObject WarshipProjectile, Warship, Asteroid, Ghost, PlayerMarker, GraphicKill;

        /// <summary>
        /// Order matters. MakeShip reads ShipExplosion, ShipWreckage, Laser and Missile, and
        /// MakeWarship reads WarshipProjectile. Each of these must be assigned first, or the ship
        /// prefabs would store null references.
        /// </summary>
        ArenaPrefabs()
        {
            Megasplosive = MakeMegasplosive();
            // The only prefab here registered by path; the rest are reached through these fields.
            EngineHost.RegisterResource("Prefabs/Megasplosive", Megasplosive);
            ShipExplosion = ParticlePrefab("Ship Explosion");
            ShipWreckage = MakeShipWreckage();
            Laser = Projectile<LaserProjectile>("Laser", 0.5f);
            Missile = Projectile<MissileProjectile>("Missile", 1f);
            Ship = MakeShip();
            WarshipProjectile = Projectile<WarshipProjectile>("Warship Projectile", 1.5f);
            Warship = MakeWarship();
            Asteroid = MakeAsteroid();
            Ghost = EngineHost.CreatePrefab("Ghost");
            // The trail renderer is handed the SpriteRenderer on its own object, added in the same
            // statement.
            Ghost.AddComponent<ShipGhostTrailRenderer>().SpriteRenderer = Ghost.AddComponent<SpriteRenderer>();
            PlayerMarker = MakePlayerMarker();
            // Graphic Kill is a UI element: a RectTransform with an Image and a UIScaleTweener,
            // and no sprite assigned here.
            GraphicKill = EngineHost.CreatePrefab("Graphic Kill");
            GraphicKill.AddComponent<RectTransform>();
            GraphicKill.AddComponent<Image>();
            GraphicKill.AddComponent<UIScaleTweener>();
        }

        /// <summary>
        /// Shared with the scene builders, which import this class statically. A null parent hands
        /// a null transform through the ?. operator instead of throwing.
        /// </summary>
        internal static GameObject Go(string name, GameObject parent = null, bool active = true) =>
            GameObjectBuilder.Object(name, parent?.transform, active);

        /// <summary>
        /// Adds a child object holding a ParticleSystem. playOnAwake stays off unless play is true.
        /// </summary>
        internal static ParticleSystem Particles(string name, GameObject parent, bool play = false)
        {
            var ps = Go(name, parent).AddComponent<ParticleSystem>();
            ps.playOnAwake = play;
            return ps;
        }

        // Every AudioClip field the component leaves empty gets a blank clip named after the field.
        internal static T Clips<T>(T component, float seconds = 1f) where T : Component
        {
            // Only public instance fields declared exactly as AudioClip are visited. Properties,
            // private fields, and clip arrays or lists are left alone, and a clip already set is
            // kept. For example, Clips(shipBody, 2f) gives each empty clip field a 2-second clip.
            // The component is returned, so calls can be chained.
            foreach (var f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (f.FieldType == typeof(AudioClip) && f.GetValue(component) == null)
                    f.SetValue(component, Art.Clip(f.Name, seconds));
            return component;
        }

        /// <summary>
        /// A prefab holding nothing but a ParticleSystem, stored by other components as their
        /// explosion effect.
        /// </summary>
        static GameObject ParticlePrefab(string name)
        {
            var prefab = EngineHost.CreatePrefab(name);
            prefab.AddComponent<ParticleSystem>();
            return prefab;
        }

        /// <summary>
        /// The sprite is looked up by a name string; for example, Projectile passes its prefab
        /// name, so "Laser" uses the "Laser" sprite.
        /// </summary>
        static void SpriteOf(GameObject go, string sprite) => go.AddComponent<SpriteRenderer>().sprite = Art.Sprite(sprite);

        static GameObject MakeMegasplosive()
        {
            var root = EngineHost.CreatePrefab("Megasplosive");
            // The light and LightFader sit on the root beside Megasplosive. The three particle
            // children are created with play on awake.
            root.AddComponent<Light>().intensity = 4f;
            var megasplosive = root.AddComponent<Megasplosive>();
            root.AddComponent<LightFader>();
            megasplosive.ShockwavePS = Particles("Shockwave", root, true);
            megasplosive.FirePS = Particles("Fire", root, true);
            megasplosive.FireAlwaysVisiblePS = Particles("FireAlwaysVisible", root, true);
            // Megasplosive sets the start speeds to 2.3 and 1.8 times ExplosionMaxRadius; these
            // lifetimes make both reach exactly that radius.
            megasplosive.ShockwavePS.startLifetime = 1f / 2.3f;
            // For example, with an ExplosionMaxRadius of 10 the fire starts at 18 units per second
            // and lives about 0.556 s, covering 10 units. The shockwave covers the same 10 units
            // at 23 units per second over about 0.435 s.
            megasplosive.FirePS.startLifetime = 1f / 1.8f;
            // Only the shockwave and fire send collision messages; FireAlwaysVisible is left
            // without. The collision module is a view onto its system, so setting the local copy
            // changes the particle system itself.
            foreach (var ps in new[] { megasplosive.ShockwavePS, megasplosive.FirePS })
            {
                var collision = ps.collision;
                collision.sendCollisionMessages = true;
            }
            return root;
        }

        static GameObject MakeShipWreckage()
        {
            var prefab = EngineHost.CreatePrefab("Ship Wreckage");
            prefab.AddComponent<ShipWreckage>();
            // A drag of 1 slows the wreckage's motion over time.
            prefab.AddComponent<Rigidbody2D>().drag = 1f;
            SpriteOf(prefab, "Wreckage");
            return prefab;
        }

        /// <summary>
        /// Each projectile is a trigger circle, so it reports overlaps without pushing what it
        /// touches. The radii are 0.5 for the laser, 1 for the missile and 1.5 for the warship's
        /// shot, and the sprite shares the prefab's name.
        /// </summary>
        static GameObject Projectile<T>(string name, float radius) where T : Component
        {
            var prefab = EngineHost.CreatePrefab(name);
            prefab.AddComponent<T>();
            var collider = prefab.AddComponent<CircleCollider2D>();
            collider.radius = radius;
            collider.isTrigger = true;
            SpriteOf(prefab, name);
            return prefab;
        }

        /// <summary>
        /// Builds the ship hierarchy: a physics root, then Body, Shield, Sprite, Aimer, Bot
        /// Behaviour, Effects, Sounds, Spawn Point and Kills UI children, then the root controllers
        /// wired to them. It relies on the projectile, explosion and wreckage prefabs already being
        /// assigned.
        /// </summary>
        GameObject MakeShip()
        {
            var ship = EngineHost.CreatePrefab("Ship");
            ship.tag = "Player";
            var rigidbody = ship.AddComponent<Rigidbody2D>();
            rigidbody.mass = 2f;
            rigidbody.drag = 1.5f;
            rigidbody.angularDrag = 5f;
            // Three nested circles: the root's radius 2, the Body's 1.5 and the shield trigger's
            // 2.5.
            ship.AddComponent<CircleCollider2D>().radius = 2f;

            var body = Go("Body", ship);
            var shipBody = body.AddComponent<ShipBodyBehaviour>();
            body.AddComponent<CircleCollider2D>().radius = 1.5f;
            shipBody.Health = 1;
            // No spawner is added to Body by hand. This reads the one that arrives with
            // ShipBodyBehaviour, the same pairing the Shield comment below relies on.
            shipBody.MegasplosiveSpawner = body.GetComponent<MegasplosiveSpawner>();
            shipBody.ShipExplosionEffect = ShipExplosion;
            shipBody.ShipWreckage = ShipWreckage;
            // The body's clips are 2 seconds long, against the 1-second default the other
            // controllers get.
            Clips(shipBody, 2f);

            // ShieldBehaviour's RequireComponent adds a body (with its spawner) here. A second body
            // would switch the shield's collider off in its Start, so both go: the shield uses the
            // sibling Body.
            var shieldObject = Go("Shield", ship);
            var shield = shieldObject.AddComponent<ShieldBehaviour>();
            Object.Destroy(shieldObject.GetComponent<ShipBodyBehaviour>());
            Object.Destroy(shieldObject.GetComponent<MegasplosiveSpawner>());
            var shieldSprite = shieldObject.AddComponent<SpriteRenderer>();
            shieldSprite.sprite = Art.Sprite("Shield");
            var shieldCollider = shieldObject.AddComponent<CircleCollider2D>();
            shieldCollider.radius = 2.5f;
            shieldCollider.isTrigger = true;
            shieldObject.AddComponent<ParticleSystem>();
            shield.Health = 1;
            // The hit explosion is its own prefab; the shield stores that prefab's ParticleSystem,
            // not the GameObject.
            shield.ShieldHitExplosion = ParticlePrefab("Shield Hit Explosion").GetComponent<ParticleSystem>();
            Clips(shield);
            // The hit animation child gets its own SpriteRenderer and Animator.
            var shieldHit = Go("Shield Hit", shieldObject).AddComponent<ShieldHitAnimationBehaviour>();
            shieldHit.SpriteRenderer = shieldHit.gameObject.AddComponent<SpriteRenderer>();
            shieldHit.Animator = shieldHit.gameObject.AddComponent<Animator>();

            var sprite = Go("Sprite", ship).AddComponent<ShipSpriteBehaviour>();
            sprite.DefaultMaterial = DefaultMaterial;
            sprite.WhiteOpaqueMaterial = WhiteOpaque;
            sprite.RedOpaqueMaterial = RedOpaque;
            sprite.SpriteOutlineMaterial = Outline;
            // Kept in shipSprite for the InvulnerabiltyController set up at the end of the method.
            var shipSprite = sprite.gameObject.AddComponent<SpriteRenderer>();
            SpriteOf(Go("Aimer", ship), "Aimer");

            // All six bot components share one child object.
            var bot = Go("Bot Behaviour", ship);
            bot.AddComponent<BotBehaviourManager>();
            bot.AddComponent<BotMoveBehaviour>();
            bot.AddComponent<BotAimBehaviour>();
            bot.AddComponent<BotAttackBehaviour>();
            bot.AddComponent<BotLaserBehaviour>();
            bot.AddComponent<BotMissileBehaviour>();

            var effects = Go("Effects", ship);
            Particles("MissileChargingParticle", effects);
            Particles("MissileChargedParticle", effects);
            // A one-element array shared by reference: MoveController and BoostController both
            // receive this same array.
            var engine = new[] { Particles("Engine Particles", effects) };
            var boost = Particles("Boost Particles", effects);
            var leader = Particles("Leader Particles", effects);
            var burst = Particles("Leader Burst", effects);
            var critical = Particles("Critical Energy", effects);
            // The critical energy and fireball behaviours each get the particle system on their
            // own object.
            critical.gameObject.AddComponent<ShipCriticalEnergyBehaviour>().ParticleSystems = new[] { critical };
            var fireball = Particles("Melee Fireball", effects);
            var fireballBehaviour = fireball.gameObject.AddComponent<MeleeFireballBehaviour>();
            fireballBehaviour.SpriteRenderer = fireball.gameObject.AddComponent<SpriteRenderer>();
            fireballBehaviour.ShipTransform = ship.transform;
            fireballBehaviour.ParticleSystems = new[] { fireball };

            // Sounds is an empty parent; its engine source loops a 2-second clip.
            var engineSound = Go("EngineAudioSource", Go("Sounds", ship)).AddComponent<AudioSource>();
            engineSound.clip = Art.Clip("Engine Loop", 2f);
            engineSound.loop = true;
            // One spawn point, 3.5 units along local x, serves both the laser and the missile.
            var spawnPoint = Go("Spawn Point", ship).transform;
            spawnPoint.localPosition = new Vector3(3.5f, 0f, 0f);
            // The kill counter sits 4 units above the ship's origin.
            var kills = Go("Kills UI", ship);
            kills.transform.localPosition = new Vector3(0f, 4f, 0f);
            kills.AddComponent<KillsUIBehaviour>().KillsUIText = kills.AddComponent<Text>();

            // The root controllers come last and are wired to the children and prefabs built
            // above.
            ship.AddComponent<ShipBehaviour>();
            var lead = ship.AddComponent<LeadPlayerBehaviour>();
            lead.RandomColorParticleSystems = new List<ParticleSystem> { leader };
            lead.BurstParticleSystem = burst;
            var move = ship.AddComponent<MoveController>();
            move.MaxSpeed = 40f;
            move.MoveForce = 100f;
            move.EngineParticleSystems = engine;
            ship.AddComponent<AimController>().InputMagnitudeDeadzone = 0.2f;
            // Each controller is created, given blank clips and configured in one chain. The
            // missile's kickback of 40 is well above the laser's 6.
            var laser = Clips(ship.AddComponent<LaserController>());
            laser.ProjectilePrefab = Laser;
            laser.SpawnPoint = spawnPoint;
            laser.KickbackForce = 6f;
            var missile = Clips(ship.AddComponent<MissileController>());
            missile.ProjectilePrefab = Missile;
            missile.SpawnPoint = spawnPoint;
            missile.KickbackForce = 40f;
            var boostController = Clips(ship.AddComponent<BoostController>());
            boostController.BoostEffects = new[] { boost };
            boostController.EngineParticleSystems = engine;
            Clips(ship.AddComponent<MeleeController>());
            // CriticalBehaviour is on the prefab but disabled from the start.
            Clips(ship.AddComponent<CriticalBehaviour>()).enabled = false;
            // Gets direct handles to the ship sprite, the shield sprite and the shield collider
            // built above.
            var invulnerability = ship.AddComponent<InvulnerabiltyController>();
            invulnerability.ShipSpriteRenderer = shipSprite;
            invulnerability.ShieldSpriteRenderer = shieldSprite;
            invulnerability.ShieldCollider2D = shieldCollider;
            return ship;
        }

        GameObject MakeWarship()
        {
            var warship = EngineHost.CreatePrefab("Warship");
            // A 16 by 40 rectangle: x from -8 to 8 and y from -20 to 20.
            warship.AddComponent<PolygonCollider2D>().points =
                new[] { new Vector2(-8f, -20f), new Vector2(8f, -20f), new Vector2(8f, 20f), new Vector2(-8f, 20f) };
            // The warship carries its own MegasplosiveSpawner, added directly on the root.
            warship.AddComponent<MegasplosiveSpawner>();
            var battleship = Clips(warship.AddComponent<BattleshipBehaviour>());
            var sprite = Go("Sprite", warship);
            SpriteOf(sprite, "Warship");
            // SpriteFlash lives on the Sprite child, not the root, and uses the shared WhiteOpaque
            // material.
            battleship.SpriteFlash = sprite.AddComponent<SpriteFlash>();
            battleship.SpriteFlash.WhiteOpaqueMaterial = WhiteOpaque;
            battleship.ProjectileSpawnPoint = Go("Projectile Spawn Point", warship).transform;
            // At 22 on y, the spawn point is 2 units past the collider's top edge at 20.
            battleship.ProjectileSpawnPoint.localPosition = new Vector3(0f, 22f, 0f);
            battleship.WarshipProjectilePrefab = WarshipProjectile;
            // Four sprites for the damage stages; the renderer starts with the plain "Warship"
            // sprite set by SpriteOf.
            battleship.BattleshipHealthySprite = Art.Sprite("Warship Healthy");
            battleship.BattleshipDamaged1Sprite = Art.Sprite("Warship Damaged 1");
            battleship.BattleshipDamaged2Sprite = Art.Sprite("Warship Damaged 2");
            battleship.BattleshipDestroyedSprite = Art.Sprite("Warship Destroyed");
            return warship;
        }

        /// <summary>
        /// Each asteroid look is its own prefab: a SpriteRenderer with the sprite of the same name,
        /// plus a SpriteFlash using WhiteOpaque.
        /// </summary>
        GameObject AsteroidSprite(string name)
        {
            var prefab = EngineHost.CreatePrefab(name);
            SpriteOf(prefab, name);
            prefab.AddComponent<SpriteFlash>().WhiteOpaqueMaterial = WhiteOpaque;
            return prefab;
        }

        GameObject MakeAsteroid()
        {
            var prefab = EngineHost.CreatePrefab("Asteroid");
            prefab.layer = LayerMask.NameToLayer("Asteroids");
            prefab.AddComponent<Rigidbody2D>();
            prefab.AddComponent<CircleCollider2D>();
            var asteroid = Clips(prefab.AddComponent<Asteroid>());
            // The explosive light is another prefab, made inline and stored only on the asteroid.
            asteroid.ExplosiveLightPrefab = EngineHost.CreatePrefab("Explosive Light");
            asteroid.ExplosiveLightPrefab.AddComponent<Light>();
            asteroid.ExplosiveLightPrefab.AddComponent<ExplosiveLightOscillator>();
            // Twelve separate sprite prefabs, one per asteroid kind and size, all held by the one
            // Asteroid component.
            asteroid.ExplosiveAsteroidSpriteRendererPrefab = AsteroidSprite("Explosive Asteroid");
            asteroid.IceAsteroidSpriteRendererPrefab = AsteroidSprite("Ice Asteroid");
            asteroid.MediumIceAsteroidSpriteRendererPrefab = AsteroidSprite("Medium Ice Asteroid");
            asteroid.SmallIceAsteroidSpriteRendererPrefab = AsteroidSprite("Small Ice Asteroid");
            asteroid.IndestructibleAsteroidSpriteRendererPrefab = AsteroidSprite("Indestructible Asteroid");
            asteroid.RegularAsteroidLargeSpriteRenderer = AsteroidSprite("Large Asteroid");
            asteroid.RegularAsteroidMediumSpriteRenderer1 = AsteroidSprite("Medium Asteroid 1");
            asteroid.RegularAsteroidMediumSpriteRenderer2 = AsteroidSprite("Medium Asteroid 2");
            asteroid.RegularAsteroidMediumSpriteRenderer3 = AsteroidSprite("Medium Asteroid 3");
            asteroid.RegularAsteroidSmallSpriteRenderer1 = AsteroidSprite("Small Asteroid 1");
            asteroid.RegularAsteroidSmallSpriteRenderer2 = AsteroidSprite("Small Asteroid 2");
            asteroid.RegularAsteroidSmallSpriteRenderer3 = AsteroidSprite("Small Asteroid 3");
            return prefab;
        }

        /// <summary>
        /// Static because it needs no materials. Its BoundarySystemCamera is filled in later by
        /// ArenaScene.Build.
        /// </summary>
        static GameObject MakePlayerMarker()
        {
            var prefab = EngineHost.CreatePrefab("Player Marker");
            var marker = prefab.AddComponent<PlayerMarker>();
            prefab.AddComponent<SelfDestruct>();
            prefab.AddComponent<AudioSource>().clip = Art.Clip("Out Of Bounds Beep", 0.2f);
            // The marker owns a camera and a Camera Render object with a MeshRenderer and a framed
            // sprite. It also has a separate Arrows child with its own sprite and behaviour.
            marker.PlayerCamera = Go("Player Camera", prefab).AddComponent<Camera>();
            marker.CameraRenderGameObject = Go("Camera Render", prefab);
            marker.CameraRenderGameObject.AddComponent<MeshRenderer>();
            SpriteOf(Go("Frame", marker.CameraRenderGameObject), "Marker Frame");
            marker.ArrowsGameObject = Go("Arrows", prefab);
            SpriteOf(marker.ArrowsGameObject, "Marker Arrows");
            marker.ArrowsGameObject.AddComponent<PlayerMarkerArrows>();
            marker.PlayerMarkerExplosion = ParticlePrefab("Player Marker Explosion");
            return prefab;
        }
    }
}
