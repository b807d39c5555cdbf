/*
 * Persistent holder of the current game setup: environment, mode, single or multiplayer, input
 * type and pause state, plus queries on the mode. Awake makes sure a Rewired manager exists by
 * instantiating RewiredPrefab when ReInput.players is null. It then starts a coroutine that sets
 * CurrentInputType to Gamepad once a second whenever any joystick is connected, and to
 * KeyboardAndMouse otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
  public enum State
  {
    Playing,
    Paused
  }

  public enum Environment
  {
    Random,
    Aiyarn,
    Eurasure4,
    Jirdan,
    Mystere12,
    Nelania08,
    Neptonia,
    Osfer62,
    Sixtoo162,
    Spinnix,
    Viirgaar
  }

  public enum GameMode
  {
    Deathmatch,
    TeamDeathmatch,
    Survival
  }

  public enum GameType
  {
    Singleplayer,
    Multiplayer
  }

  public enum InputType
  {
    KeyboardAndMouse,
    Gamepad
  }

  public static Game instance;
  public Environment CurrentEnvironment;
  public InputType CurrentInputType;
  public GameType CurrentGameType;
  public GameMode CurrentGameMode;
  public State CurrentState;
  public bool DevelopmentMode = false;
  public bool ExhibitionMode = false;
  public GameObject RewiredPrefab;
  private WaitForSeconds _checkInputTypeSampleRate = new WaitForSeconds(1f);

  private void Awake ()
  {
    // Destroy takes effect at the end of the frame, so a duplicate still runs the rest of Awake,
    // including starting its own input check, before it goes.
    if (instance == null) {
      DontDestroyOnLoad(gameObject);
      instance = this;
    } else if (instance != this) {
      Destroy(gameObject);
    }

    if (Rewired.ReInput.players == null) {
      Instantiate(RewiredPrefab, Vector3.zero, Quaternion.identity);
    }

    StartCoroutine(_checkInputType());
  }

  public bool IsClassicDM()
  {
    return CurrentGameMode == GameMode.Deathmatch ? true : false;
  }

  /// <summary>
  /// True for both deathmatch modes; IsClassicDM is true only for plain Deathmatch.
  /// </summary>
  public bool IsDeathmatch()
  {
    if (CurrentGameMode == GameMode.Deathmatch || CurrentGameMode == GameMode.TeamDeathmatch) {
      return true;
    }

    return false;
  }

  public bool IsSurvival()
  {
    return CurrentGameMode == GameMode.Survival ? true : false;
  }

  public bool IsTeamDM()
  {
    return CurrentGameMode == GameMode.TeamDeathmatch ? true : false;
  }

  private void _assignInputType()
  {
    // Any connected joystick counts, even one not assigned to a player.
    bool anyGamepad = Rewired.ReInput.controllers.Joysticks.Any();

    if (anyGamepad) {
      CurrentInputType = InputType.Gamepad;
    } else {
      CurrentInputType = InputType.KeyboardAndMouse;
    }
  }

  private IEnumerator _checkInputType()
  {
    // The cached WaitForSeconds uses scaled time, so with timeScale 0 the check does not run again
    // until time resumes.
    yield return _checkInputTypeSampleRate;
    _assignInputType();
    // Each pass starts a new copy of itself and then ends, rather than looping.
    StartCoroutine(_checkInputType());
  }
}
