/*
 * When autopilot is on, Program.Run calls Step once per frame, before the engine steps. Step keeps
 * one Pilot per player ID. It either flies that player's live ship or, with no ship or no battle,
 * lets go of that player's inputs once. Fly aims, drains the pilot's timed button plan, asks
 * Decide for a new plan when the old one is empty and due, and then sets the move axes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Example
{
    // Plays each human player during a battle: aims at the nearest enemy ship (player 0 with the
    // mouse), keeps a fighting distance inside the view, taps Fire for lasers, and now and then
    // holds Fire for a missile (with Boost at the end for a melee dash when close), boosts, or
    // taps Select. Choices come from UnityEngine.Random, so a seed repeats a run.
    public static class Autopilot
    {
        sealed class Pilot
        {
            public readonly List<(int Frame, string Button, bool Press)> Plan = new List<(int, string, bool)>();
            public readonly HashSet<string> Held = new HashSet<string>();
            /// <summary>
            /// Next is the first frame on which Decide may run again. Side (1 or -1) picks which
            /// way to circle. BoostUntil is the frame where a boost dash ends.
            /// </summary>
            public int Next, Side = 1, BoostUntil;
            public bool Flying;
            public Vector2 BoostDirection;
        }

        static readonly Dictionary<int, Pilot> Pilots = new Dictionary<int, Pilot>();

        static Autopilot() => EngineHost.Resetting += Pilots.Clear;

        public static void Step()
        {
            var game = Game.instance;
            if (game == null) return;
            // Outside an active battle the ship list stays empty, so every pilot falls through to
            // LetGo.
            bool fighting = Arena.instance != null && Arena.instance.BattleIsOn && game.CurrentState == Game.State.Playing;
            var ships = fighting ? Object.FindObjectsOfType<ShipBehaviour>().Where(s => !s.IsDestroyed).ToList() : new List<ShipBehaviour>();
            foreach (var player in game.GetComponent<PlayerHandler>().Players.Where(p => p.RewiredPlayer != null))
            {
                if (!Pilots.TryGetValue((int)player.ID, out var pilot)) Pilots[(int)player.ID] = pilot = new Pilot();
                var ship = ships.FirstOrDefault(s => !s.IsBot && s.PlayerID == (int)player.ID);
                if (ship == null) LetGo(player.RewiredPlayer, pilot);
                else Fly(player.RewiredPlayer, pilot, ship, ships);
            }
        }

        static void LetGo(Rewired.Player input, Pilot pilot)
        {
            // The Flying flag makes this run once each time the ship is lost, not on every frame.
            if (!pilot.Flying) return;
            pilot.Flying = false;
            foreach (var button in pilot.Held) input.Release(button);
            pilot.Held.Clear();
            pilot.Plan.Clear();
            input.SetAxis("Move Horizontal", 0f);
            input.SetAxis("Move Vertical", 0f);
        }

        /// <summary>
        /// In survival, every bot is an enemy. In team deathmatch, any ship of another faction is.
        /// Otherwise, any ship of another player is.
        /// </summary>
        static bool IsEnemy(ShipBehaviour ship, ShipBehaviour other) =>
            other != ship && (Game.instance.IsSurvival() ? other.IsBot
                : Game.instance.IsTeamDM() ? other.FactionScriptableObject.Name != ship.FactionScriptableObject.Name
                : other.PlayerID != ship.PlayerID);

        static void Fly(Rewired.Player input, Pilot pilot, ShipBehaviour ship, List<ShipBehaviour> ships)
        {
            pilot.Flying = true;
            int frame = EngineHost.FrameCount;
            Vector2 position = ship.transform.position;
            var target = ships.Where(s => IsEnemy(ship, s))
                .OrderBy(s => Vector2.Distance(position, s.transform.position)).FirstOrDefault();
            // With no enemy the pilot points at the world origin. The huge distance then makes
            // Steer head there and makes Decide only wait.
            var toTarget = target == null ? position * -1f : (Vector2)target.transform.position - position;
            float distance = target == null ? float.MaxValue : toTarget.magnitude;

            var camera = Camera.main;
            if (input.id == 0) EngineHost.MousePosition = camera.WorldToScreenPoint(position + toTarget);
            else
            {
                input.SetAxis("Aim Horizontal", toTarget.normalized.x);
                input.SetAxis("Aim Vertical", toTarget.normalized.y);
            }

            for (int i = 0; i < pilot.Plan.Count; i++)
            {
                var (due, button, press) = pilot.Plan[i];
                if (due > frame) continue;
                if (press && pilot.Held.Add(button)) input.Press(button);
                if (!press && pilot.Held.Remove(button)) input.Release(button);
                // Entries that are due run and leave the plan; i-- keeps the index on the entry
                // that slid into this slot.
                pilot.Plan.RemoveAt(i--);
            }
            // Decide runs after the drain, so its entries due at this frame fire on the next Step.
            if (pilot.Plan.Count == 0 && frame >= pilot.Next) Decide(pilot, frame, distance, toTarget);

            var move = frame < pilot.BoostUntil ? pilot.BoostDirection : Steer(pilot, toTarget, distance);
            var view = camera.WorldToViewportPoint(position);
            // Outside the central 70 percent of the view, for example at x = 0.9, the ship heads
            // back toward the world origin.
            if (view.x < 0.15f || view.x > 0.85f || view.y < 0.15f || view.y > 0.85f) move = position.normalized * -1f;
            input.SetAxis("Move Horizontal", move.x);
            input.SetAxis("Move Vertical", move.y);
        }

        static Vector2 Steer(Pilot pilot, Vector2 toTarget, float distance)
        {
            var toward = toTarget.normalized;
            var across = new Vector2(-toward.y, toward.x) * pilot.Side;
            // Beyond 45 the ship closes in, under 20 it circles while backing off, and in between
            // it circles; at 30 units the move is purely sideways.
            return (distance > 45f ? toward : distance < 20f ? across - toward : across).normalized;
        }

        static void Decide(Pilot pilot, int frame, float distance, Vector2 toTarget)
        {
            var plan = pilot.Plan;
            float roll = Random.value;
            if (Random.value < 0.05f) pilot.Side = -pilot.Side;
            if (distance > 110f)
            {
                pilot.Next = frame + 10;
                return;
            }
            // One roll picks the action: under 0.02 tap Select, under 0.15 hold Fire for 80
            // frames, under 0.25 boost, otherwise a short Fire tap.
            if (roll < 0.02f)
            {
                plan.Add((frame, "Select", true));
                plan.Add((frame + 2, "Select", false));
            }
            else if (roll < 0.15f)
            {
                plan.Add((frame, "Fire", true));
                // For a close shot with roll under 0.09, Boost is pressed at frame 80 while Fire
                // stays held until 86.
                if (distance < 45f && roll < 0.09f)
                {
                    plan.Add((frame + 80, "Boost", true));
                    plan.Add((frame + 84, "Boost", false));
                    plan.Add((frame + 86, "Fire", false));
                }
                else plan.Add((frame + 80, "Fire", false));
            }
            else if (roll < 0.25f)
            {
                int hold = Random.Range(15, 45);
                var toward = toTarget.normalized;
                pilot.BoostDirection = (new Vector2(-toward.y, toward.x) * pilot.Side + toward * Random.Range(-0.5f, 0.5f)).normalized;
                // Random.Range with ints excludes its top, so hold is 15 to 44; the dash direction
                // lasts until one frame past the Boost release.
                pilot.BoostUntil = frame + hold + 1;
                plan.Add((frame + 1, "Boost", true));
                plan.Add((frame + hold, "Boost", false));
            }
            else
            {
                plan.Add((frame, "Fire", true));
                plan.Add((frame + Random.Range(2, 6), "Fire", false));
            }
            pilot.Next = frame + Random.Range(18, 40);
        }
    }
}
