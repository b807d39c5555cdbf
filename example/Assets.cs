/*
 * Builds the game's content catalogue in code and serves name lookups into it. Create fills the
 * shared static lists once, in a fixed order: factions first, then ships, which look up their
 * default faction by name, then one environment per enum value. Faction and Ship search
 * case-insensitively and throw with the list of known names. Both lookups need Create to have run,
 * and a faction must exist before any ship names it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;

namespace Example
{
    public static class Assets
    {
        public static List<ShipScriptableObject> Ships;
        public static List<FactionScriptableObject> Factions;
        public static List<EnvironmentScriptableObject> Environments;
        public static AudioMixer Mixer;

        /// <summary>
        /// FirstOrDefault gives null on no match, and the ?? turns that into the exception.
        /// </summary>
        public static FactionScriptableObject Faction(string name) =>
            Factions.FirstOrDefault(f => string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("no faction " + name + "; factions: " + string.Join(", ", Factions.Select(f => f.Name)));

        public static ShipScriptableObject Ship(string name) =>
            Ships.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("no ship " + name + "; ships: " + string.Join(", ", Ships.Select(s => s.Name)));

        /// <summary>
        /// Order matters here: MakeShip calls Faction, so Factions must be filled before Ships, or
        /// every ship lookup fails.
        /// </summary>
        internal static void Create()
        {
            Mixer = new AudioMixer { name = "Mixer" };
            // Seven factions, each with a main, a shadow and a text colour; the faction name
            // doubles as its colour name.
            Factions = new List<FactionScriptableObject>
            {
                MakeFaction("Red", new Color(0.90f, 0.20f, 0.20f), new Color(0.40f, 0.05f, 0.05f), new Color(1f, 0.30f, 0.30f)),
                MakeFaction("Blue", new Color(0.20f, 0.40f, 0.95f), new Color(0.05f, 0.10f, 0.40f), new Color(0.35f, 0.55f, 1f)),
                MakeFaction("Green", new Color(0.20f, 0.85f, 0.30f), new Color(0.05f, 0.35f, 0.10f), new Color(0.35f, 1f, 0.45f)),
                MakeFaction("Yellow", new Color(0.95f, 0.85f, 0.20f), new Color(0.40f, 0.35f, 0.05f), new Color(1f, 0.90f, 0.30f)),
                MakeFaction("Purple", new Color(0.65f, 0.25f, 0.90f), new Color(0.25f, 0.08f, 0.40f), new Color(0.80f, 0.45f, 1f)),
                MakeFaction("Cyan", new Color(0.20f, 0.90f, 0.90f), new Color(0.05f, 0.35f, 0.35f), new Color(0.40f, 1f, 1f)),
                MakeFaction("Gold", new Color(1f, 0.75f, 0.15f), new Color(0.45f, 0.30f, 0.05f), new Color(1f, 0.80f, 0.20f)),
            };
            Ships = new List<ShipScriptableObject>
            {
                MakeShip("Vanguard", "Red"),
                MakeShip("Striker", "Red"),
                MakeShip("Falcon", "Blue"),
                MakeShip("Raven", "Blue"),
                MakeShip("Viper", "Green"),
                MakeShip("Nomad", "Yellow"),
            };
            // Random is skipped. The index passed to MakeEnvironment counts only the kept values,
            // so the first kept environment gets 0.
            Environments = Enum.GetValues<Game.Environment>().Where(e => e != Game.Environment.Random).Select(MakeEnvironment).ToList();
        }

        static FactionScriptableObject MakeFaction(string name, Color color, Color shadow, Color text)
        {
            var f = new FactionScriptableObject();
            f.name = f.Name = f.ColorName = name;
            f.Color = color;
            f.ShadowColor = shadow;
            f.TextColor = text;
            return f;
        }

        static ShipScriptableObject MakeShip(string name, string faction)
        {
            var s = new ShipScriptableObject();
            s.name = s.Name = name;
            // Throws if the faction is not in Factions; otherwise the ship copies that faction's
            // colours.
            s.DefaultFaction = Faction(faction);
            s.Color = s.DefaultFaction.Color;
            s.ShadowColor = s.DefaultFaction.ShadowColor;
            s.Sprite = Art.Sprite(name);
            // One sprite per colour variant, named after the ship plus a suffix, such as
            // Falcon-Red; Enemy gets its own sprite too.
            s.BlueSprite = Art.Sprite(name + "-Blue");
            s.CyanSprite = Art.Sprite(name + "-Cyan");
            s.GreenSprite = Art.Sprite(name + "-Green");
            s.PurpleSprite = Art.Sprite(name + "-Purple");
            s.RedSprite = Art.Sprite(name + "-Red");
            s.YellowSprite = Art.Sprite(name + "-Yellow");
            s.EnemySprite = Art.Sprite(name + "-Enemy");
            return s;
        }

        static EnvironmentScriptableObject MakeEnvironment(Game.Environment env, int i)
        {
            var e = new EnvironmentScriptableObject();
            e.name = e.EnvironmentName = env.ToString();
            e.BackgroundImage = Art.Sprite(env + " Background");
            // Each environment gets its own prefab, named after it plus " Objects", placed at a
            // fixed offset.
            e.EnvironmentSpecificObjectsPrefab = EngineHost.CreatePrefab(env + " Objects");
            e.EnvironmentSpecificObjectsPosition = new Vector2(60, -30);
            // k rises by 0.1 per environment and blends the four colours. Index 3 gives k = 0.3,
            // so SkyColor is (0.3, 0.3, 0.7).
            float k = i / 10f;
            e.SkyColor = new Color(k, 0.3f, 1f - k);
            e.EquatorColor = new Color(0.5f * k, 0.2f, 0.6f - 0.5f * k);
            e.BGSpriteColor = new Color(0.6f + 0.4f * k, 0.8f, 1f - 0.4f * k);
            e.CloudParticlesColor = new Color(1f - k, 0.5f + 0.5f * k, 0.7f);
            return e;
        }
    }
}
