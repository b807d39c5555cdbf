/*
 * Boots a run from Options in a fixed order: reset EngineHost, define layers, tags and collision
 * rules, seed UnityEngine.Random, create assets, register scene builders and resources, build the
 * persistent game, then load o.Scene. Only the Arena and DefaultControls scenes get players. For
 * those scenes a non-Survival mode is overwritten from the chosen factions before
 * PersistentGame.Build reads o.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    public static class Setup
    {
        public static void Start(Options o)
        {
            EngineHost.Reset();
            DefineLayersAndTags();
            // Seeding after the reset and before Assets.Create makes any UnityEngine.Random draws
            // in the setup that follows repeat for the same o.Seed.
            UnityEngine.Random.InitState(o.Seed);
            Assets.Create();

            EngineHost.RegisterScene("Warning", WarningScene.Build);
            EngineHost.RegisterScene("Menu", MenuScene.Build);
            EngineHost.RegisterScene("DefaultControls", ControlsScene.Build);
            EngineHost.RegisterScene("DemoMode", DemoModeScene.Build);
            EngineHost.RegisterScene("Arena", ArenaScene.Build);
            EngineHost.RegisterResource("version", new TextAsset("123") { name = "version" });
            EngineHost.RegisterResource("Audio/Sfx/new-megasplosive", Art.Clip("new-megasplosive", 2f));

            bool toArena = o.Scene is "Arena" or "DefaultControls";
            var players = toArena ? ArenaPlayers(o) : new List<Player>();
            // Any faction held by two or more players gives TeamDeathmatch, otherwise Deathmatch.
            // For example, two players both given one Faction form a group of 2, so the mode
            // becomes TeamDeathmatch.
            if (toArena && o.Mode != Game.GameMode.Survival)
                o.Mode = players.GroupBy(p => p.FactionScriptableObject).Any(g => g.Count() > 1)
                    ? Game.GameMode.TeamDeathmatch : Game.GameMode.Deathmatch;
            PersistentGame.Build(o, players);
            SceneManager.LoadScene(o.Scene);
        }

        static void DefineLayersAndTags()
        {
            EngineHost.DefineLayer(8, "Asteroids");
            for (int i = 0; i < 4; i++) EngineHost.DefineLayer(9 + i, "Player" + i);
            EngineHost.DefineLayer(13, "Bot1");
            EngineHost.DefineLayer(14, "PlayerMarkerExplosions");
            EngineHost.DefineTag("Player");
            EngineHost.DefineTag("MainCamera");
            // Layers 9 to 13 (Player0 to Player3 and Bot1) ignore collisions within their own
            // layer, and layer 14 then ignores every layer, itself included.
            for (int layer = 9; layer <= 13; layer++) Physics2D.IgnoreLayerCollision(layer, layer, true);
            for (int layer = 0; layer < 32; layer++) Physics2D.IgnoreLayerCollision(14, layer, true);
        }

        static List<Player> ArenaPlayers(Options o)
        {
            // An empty o.Players falls back to one Vanguard in Survival, or to Vanguard and Falcon
            // otherwise.
            var chosen = o.Players.Count > 0 ? o.Players
                : o.Mode == Game.GameMode.Survival ? new List<PlayerOption> { new PlayerOption { Ship = "Vanguard" } }
                : new List<PlayerOption> { new PlayerOption { Ship = "Vanguard" }, new PlayerOption { Ship = "Falcon" } };
            // The list index becomes both the player ID and the input device, so the first chosen
            // entry is player 0 on device 0.
            return chosen.Select((p, i) =>
            {
                var ship = Assets.Ship(p.Ship);
                return new Player
                {
                    ID = (Player.PlayerIDs)i,
                    InputDevice = (Player.InputDevices)i,
                    ShipScriptableObject = ship,
                    FactionScriptableObject = p.Faction != null ? Assets.Faction(p.Faction) : ship.DefaultFaction,
                };
            }).ToList();
        }
    }
}
