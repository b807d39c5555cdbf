/*
 * Assembles the persistent Game object from the parsed options and player list, with its handlers,
 * input and audio settings, and returns it active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    public static class PersistentGame
    {
        public static GameObject Build(Options o, List<Player> players)
        {
            var go = new GameObject("Game");
            // Built inactive so no component's Awake runs until every field below is set;
            // SetActive(true) at the end starts them all.
            go.SetActive(false);
            GameObjectBuilder.Object("DynamicAudioObjects", go.transform);

            var rewired = EngineHost.CreatePrefab("Rewired Input Manager");
            rewired.AddComponent<Rewired.InputManager>();
            var game = go.AddComponent<Game>();
            game.RewiredPrefab = rewired;
            game.CurrentGameMode = o.Mode;
            // Survival is the only single-player mode; the other modes count as multiplayer.
            game.CurrentGameType = o.Mode == Game.GameMode.Survival ? Game.GameType.Singleplayer : Game.GameType.Multiplayer;
            game.CurrentEnvironment = o.Environment;
            game.ExhibitionMode = o.Exhibition;

            go.AddComponent<RewiredInputMapsService>();
            var playerHandler = go.AddComponent<PlayerHandler>();
            // Allows up to four players; the given list is used as is, with no spare IDs.
            playerHandler.MaxPlayers = 4;
            playerHandler.Players = players;
            playerHandler.AvailablePlayerIDs = new List<int>();
            go.AddComponent<SettingsHandler>();
            go.AddComponent<ProgressHandler>();

            var audioSource = EngineHost.CreatePrefab("AudioSource");
            audioSource.AddComponent<AudioSource>();
            var audio = go.AddComponent<AudioHandler>();
            audio.AudioMixer = Assets.Mixer;
            audio.AudioSourcePrefab = audioSource;

            go.AddComponent<SteamManager>();
            go.AddComponent<SteamAchievements>();
            go.AddComponent<SteamLeaderboards>();
            go.SetActive(true);
            return go;
        }
    }
}
