/*
 * Sets up an arena scene: keeps one static instance, copies a boundary set picked by game mode and
 * player count into the ProCamera2D numeric boundaries, starts the camera entry transition and
 * bloom, and tracks whether a battle is running. Awake caches the boundaries component, Start
 * writes the chosen set into it, and the three GetBoundary methods read those values back as they
 * are, shrunk by padding, or grown by margin. Event handlers turn BattleIsOn and CanPauseGame on
 * at game start and off on a survival finish or a win.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using Braridex;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class Arena : MonoBehaviour
{
	public static Arena instance;

	public float BoundaryPadding = 40f;
	public float BoundaryMargin = 40f;

	public Boundary2D ArenaBoundary1Player;
	public Boundary2D ArenaBoundary2Player;
	public Boundary2D ArenaBoundary3Player;
	public Boundary2D ArenaBoundary4Player;

	public Texture2D ArenaCursorTexture;

	public bool BattleIsOn;
	public bool CanPauseGame;

	public GameObject SurvivalArenaCanvas;

	private ProCamera2DNumericBoundaries _pc2DNumericBoundaries;


	/// <summary>
	/// Unity calls Awake before OnEnable and Start, so the cached boundaries component is ready
	/// before anything reads it.
	/// </summary>
	private void Awake()
	{
		StopAllCoroutines();

		_pc2DNumericBoundaries = FindObjectOfType<ProCamera2DNumericBoundaries>();

		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			// A second Arena destroys its whole GameObject, and with it any other components on
			// that object.
			Destroy(gameObject);
		}
	}


	private void Start()
	{
		var inputMapsService = FindObjectOfType(typeof(RewiredInputMapsService)) as RewiredInputMapsService;
		inputMapsService.SetAllMapsToWarmup();

		_assignBoundaries();

		// Unity runs OnEnable before Start, so ArenaLoadedEvent goes out before _assignBoundaries
		// runs. A listener that reads GetBoundary in response still sees the scene's original
		// camera bounds.
		ProCamera2D.Instance.GetComponent<ProCamera2DTransitionsFX>().TransitionEnter();
		AstervoidCameraEffects.SetBloomIntensity(0.5f);

		if (Game.instance.CurrentGameMode == Game.GameMode.Survival)
		{
			SurvivalArenaCanvas.SetActive(true);
		}
	}


	private void OnEnable()
	{
		Events.instance.AddListener<GameStartEvent>(HandleOnGameStartEvent);
		Events.instance.AddListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
		Events.instance.AddListener<WinEvent>(HandleOnWinEvent);

		Cursor.SetCursor(ArenaCursorTexture, Vector2.zero, CursorMode.Auto);

		Events.instance.Emit(new ArenaLoadedEvent());
	}


	private void OnDisable()
	{
		Events.instance.RemoveListener<GameStartEvent>(HandleOnGameStartEvent);
		Events.instance.RemoveListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
		Events.instance.RemoveListener<WinEvent>(HandleOnWinEvent);

		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
	}


	public Boundary2D GetBoundary()
	{
		return new Boundary2D
		{
			Left = _pc2DNumericBoundaries.LeftBoundary,
			Right = _pc2DNumericBoundaries.RightBoundary,
			Top = _pc2DNumericBoundaries.TopBoundary,
			Bottom = _pc2DNumericBoundaries.BottomBoundary
		};
	}


	/// <summary>
	/// Moves each edge inward by BoundaryPadding. Top goes down and Bottom goes up, which assumes
	/// Top is greater than Bottom. With Left -100, Right 100 and padding 40, the result is Left -60
	/// and Right 60.
	/// </summary>
	public Boundary2D GetBoundaryWithPadding()
	{
		return new Boundary2D
		{
			Left = _pc2DNumericBoundaries.LeftBoundary + BoundaryPadding,
			Right = _pc2DNumericBoundaries.RightBoundary - BoundaryPadding,
			Top = _pc2DNumericBoundaries.TopBoundary - BoundaryPadding,
			Bottom = _pc2DNumericBoundaries.BottomBoundary + BoundaryPadding
		};
	}


	/// <summary>
	/// Moves each edge outward by BoundaryMargin, the mirror of GetBoundaryWithPadding. With Left
	/// -100 and margin 40, Left becomes -140.
	/// </summary>
	public Boundary2D GetBoundaryWithMargin()
	{
		return new Boundary2D
		{
			Left = _pc2DNumericBoundaries.LeftBoundary - BoundaryMargin,
			Right = _pc2DNumericBoundaries.RightBoundary + BoundaryMargin,
			Top = _pc2DNumericBoundaries.TopBoundary + BoundaryMargin,
			Bottom = _pc2DNumericBoundaries.BottomBoundary - BoundaryMargin
		};
	}


	/// <summary>
	/// Hides the countdown UI and emits GameStartEvent at once. The input maps only switch to
	/// gameplay half a second later.
	/// </summary>
	private void _bypassCountdown()
	{
		GameObject.Find("CountdownCanvas").SetActive(false);

		this.InvokeLater(.5f, () => { FindObjectOfType<RewiredInputMapsService>().SetAllMapsToGameplay(); });
		Events.instance.Emit(new GameStartEvent());
	}


	/// <summary>
	/// Survival always uses the three-player set, whatever the player count. Outside survival, a
	/// player count other than 2, 3 or 4 matches no case, so the camera keeps the boundaries set in
	/// the scene.
	/// </summary>
	private void _assignBoundaries()
	{
		if (Game.instance.CurrentGameMode == Game.GameMode.Survival)
		{
			_pc2DNumericBoundaries.LeftBoundary = ArenaBoundary3Player.Left;
			_pc2DNumericBoundaries.RightBoundary = ArenaBoundary3Player.Right;
			_pc2DNumericBoundaries.TopBoundary = ArenaBoundary3Player.Top;
			_pc2DNumericBoundaries.BottomBoundary = ArenaBoundary3Player.Bottom;
		}
		else
		{
			var playerCount = Game.instance.GetComponent<PlayerHandler>().Players.Count;

			switch (playerCount)
			{
				case 2:
					_pc2DNumericBoundaries.LeftBoundary = ArenaBoundary2Player.Left;
					_pc2DNumericBoundaries.RightBoundary = ArenaBoundary2Player.Right;
					_pc2DNumericBoundaries.TopBoundary = ArenaBoundary2Player.Top;
					_pc2DNumericBoundaries.BottomBoundary = ArenaBoundary2Player.Bottom;
					break;
				case 3:
					_pc2DNumericBoundaries.LeftBoundary = ArenaBoundary3Player.Left;
					_pc2DNumericBoundaries.RightBoundary = ArenaBoundary3Player.Right;
					_pc2DNumericBoundaries.TopBoundary = ArenaBoundary3Player.Top;
					_pc2DNumericBoundaries.BottomBoundary = ArenaBoundary3Player.Bottom;
					break;
				case 4:
					_pc2DNumericBoundaries.LeftBoundary = ArenaBoundary4Player.Left;
					_pc2DNumericBoundaries.RightBoundary = ArenaBoundary4Player.Right;
					_pc2DNumericBoundaries.TopBoundary = ArenaBoundary4Player.Top;
					_pc2DNumericBoundaries.BottomBoundary = ArenaBoundary4Player.Bottom;
					break;
			}
		}
	}

	/// <summary>
	/// Runs for any GameStartEvent, including the one emitted by _bypassCountdown.
	/// </summary>
	private void HandleOnGameStartEvent(GameStartEvent e)
	{
		CanPauseGame = true;
		BattleIsOn = true;
	}

	/// <summary>
	/// Battle state is cleared the same way here and in HandleOnWinEvent, and both stop controller
	/// vibration so no rumble is left running.
	/// </summary>
	private void HandleOnSurvivalGameFinishedEvent(SurvivalGameFinishedEvent e)
	{
		CanPauseGame = false;
		BattleIsOn = false;

		RewiredVibrationService.StopVibration();
	}

	private void HandleOnWinEvent(WinEvent e)
	{
		CanPauseGame = false;
		BattleIsOn = false;

		RewiredVibrationService.StopVibration();
	}
}
