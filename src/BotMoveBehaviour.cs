/*
 * Steers a bot ship through a state machine of movement modes. _updateCurrentStateAction runs
 * every 0.2 seconds, applies the critical-state overrides, then maps CurrentState onto the
 * _stateAction delegate. _invokeCurrentStateAction runs every 0.3 seconds, calls that delegate and
 * sends the normalized _moveVector to MoveController. BotBehaviourManager requests boosts from
 * outside through SetBoost and SetBoostEvade, and the actions hand off to each other by assigning
 * CurrentState, which takes effect at the next mapping tick. A survival-game-finished event stops
 * the mapping loop and pins the ship to Idle.
 */
using System;
using System.Collections;
using Braridex;
using UnityEngine;
using Random = UnityEngine.Random;

public class BotMoveBehaviour : MonoBehaviour
{
    public enum States
    {
        Idle,
        Wander,
        Chase,
        CriticalChase,
        Evade,
        Boost,
        BoostEvade
    }

    [HideInInspector] public States CurrentState;

    private WaitForSeconds _invokeCurrentStateActionWaitTime = new WaitForSeconds(0.3f);
    private WaitForSeconds _updateCurrentStateActionWaitTime = new WaitForSeconds(0.2f);
    private BoostController _boostController;
    private BotBehaviourManager _botBehaviourManager;
    private CriticalBehaviour _criticalBehaviour;
    private MoveController _moveController;

    /// <summary>
    /// Set by SetBoostEvade and read by BotEvade, just as _newVector passes from SetBoost to Boost.
    /// </summary>
    private Vector3 _incomingAttackerVector;
    private Vector2 _moveVector;
    private Vector3 _newVector;

    private ShipBehaviour _shipBehaviour;
    private Action _stateAction;
    /// <summary>
    /// Holds the running link of the mapping loop so the event handler can stop it, and is replaced
    /// on every restart.
    /// </summary>
    private IEnumerator _updateCurrentStateActionCoroutine;

    private void Start()
    {
        _botBehaviourManager = GetComponent<BotBehaviourManager>();
        _boostController = GetComponentInParent<BoostController>();
        _criticalBehaviour = GetComponentInParent<CriticalBehaviour>();
        _moveController = GetComponentInParent<MoveController>();
        _shipBehaviour = GetComponentInParent<ShipBehaviour>();

        CurrentState = States.Chase;
        _moveVector = new Vector2();
        _updateCurrentStateActionCoroutine = _updateCurrentStateAction();

        StartCoroutine(_updateCurrentStateActionCoroutine);
        StartCoroutine(_invokeCurrentStateAction());
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so a disabled ship does not handle the event.
        Events.instance.AddListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<SurvivalGameFinishedEvent>(HandleOnSurvivalGameFinishedEvent);
    }

    public void SetBoost(Vector3 newVector)
    {
        _newVector = newVector;
        CurrentState = States.Boost;
    }

    public void SetBoostEvade(Vector3 incomingAttackerVector)
    {
        _incomingAttackerVector = incomingAttackerVector;
        CurrentState = States.BoostEvade;
    }

    private void _applyMoveVector()
    {
        // Only the direction reaches MoveController, and a zero vector stays zero.
        _moveController.SetInputVector(_moveVector.normalized);
    }

    private void Boost()
    {
        var difference = (_newVector - transform.position).normalized;

        _boostController.SetFireBoost(difference);
        CurrentState = States.Chase;
    }

    private void BoostEvade()
    {
        int directionX = 0;
        int directionY = 0;

        var difference = (_incomingAttackerVector - transform.position).normalized;

        // Half the time both angles stay 0 and the boost follows the unrotated vector; otherwise
        // the vector is turned in the plane by the sum of the chosen angles.
        if (Random.Range(0, 2) == 0)
        {
            if (Random.Range(0, 2) == 0)
            {
                // Range(-10, 10) on ints gives -10 to 9, a small offset added to the larger side
                // angle.
                directionY = Random.Range(-10, 10);
                directionX = Random.Range(-75, -115);
            }
            else
            {
                directionY = Random.Range(-10, 10);
                directionX = Random.Range(75, 115);
            }
        }

        difference = Quaternion.Euler(0, 0, directionX + directionY) * difference;
        _boostController.SetFireBoost(difference);

        // The switch to Evade lands after 0.2 to 1.2 seconds. Until then the state stays
        // BoostEvade, so invoke ticks inside that window boost again.
        this.InvokeLater(Random.Range(0.2f, 1.2f), (() => { CurrentState = States.Evade; }));
    }

    private void Chase()
    {
        var difference = (Vector2) (_botBehaviourManager.Target.transform.position - transform.position);
        float distanceToTargetShip = _botBehaviourManager.DistanceFromTarget;

        // Bands by distance: beyond 100 it closes in, from 70 to 100 it keeps closing, from 50 to
        // 70 it turns to Evade, and under 50 it boost-evades. At exactly 50, 70 or 100 no band
        // matches and the raw offset is used.
        if (distanceToTargetShip > 100)
        {
            difference *= Random.Range(0.7f, 1.0f);
        }
        else if (distanceToTargetShip > 70 && distanceToTargetShip < 100)
        {
            difference *= Random.Range(0.3f, 0.7f);
        }
        else if (distanceToTargetShip > 50 && distanceToTargetShip < 70)
        {
            CurrentState = States.Evade;
        }
        else if (distanceToTargetShip < 50)
        {
            SetBoostEvade(_botBehaviourManager.Target.transform.position);
        }

        // Set in every band, so on the tick that switches to Evade or BoostEvade the bot still
        // moves toward the target.
        _moveVector = difference;
    }

    private void CriticalChase()
    {
    }

    private void Evade()
    {
        // A negative factor flips the offset, so the bot moves away from the target, and
        // normalizing removes the factor's size.
        float evadeMultiplier = Random.Range(-1.0f, -0.4f);
        var difference = (Vector2) (_botBehaviourManager.Target.transform.position - transform.position);

        difference *= evadeMultiplier;
        _moveVector = difference.normalized;

        // Evade returns to Chase once the distance exceeds 100.
        if (_botBehaviourManager.DistanceFromTarget > 100)
        {
            CurrentState = States.Chase;
        }
    }

    private void Idle()
    {
        var moveVector = new Vector2(0.0f, 0.0f);

        // One tick in seven gets a small drift with both parts from 0 to 0.1, so after normalizing
        // it points up and right; otherwise the ship stops.
        if (Random.Range(0, 7) == 0)
        {
            moveVector = new Vector2(Random.Range(0.0f, 0.1f), Random.Range(0.0f, 0.1f));
        }

        _moveVector = moveVector;
    }

    private IEnumerator _invokeCurrentStateAction()
    {
        yield return _invokeCurrentStateActionWaitTime;

        // Idle does not read Target and runs without a target check; the other actions need one.
        if (CurrentState == States.Idle)
        {
            Idle();
        }
        else if (_botBehaviourManager.Target != null && _stateAction != null)
        {
            _stateAction();
        }

        _applyMoveVector();
        StartCoroutine(_invokeCurrentStateAction());
    }

    private void _setCriticalChase()
    {
        if (_botBehaviourManager.Target == null)
        {
            return;
        }

        var difference = (Vector2) (_botBehaviourManager.Target.transform.position - transform.position);
        difference.Normalize();

        _criticalBehaviour.SetCurrentVector(difference);
        CurrentState = States.CriticalChase;
    }

    private void _setStateAction()
    {
        switch (CurrentState)
        {
            case States.Idle:
                _stateAction = Idle;
                break;
            case States.Chase:
                _stateAction = Chase;
                break;
            case States.CriticalChase:
                _stateAction = CriticalChase;
                break;
            case States.Evade:
                _stateAction = Evade;
                break;
            case States.BoostEvade:
                _stateAction = BoostEvade;
                break;
            case States.Boost:
                _stateAction = Boost;
                break;
        }
    }

    private IEnumerator _updateCurrentStateAction()
    {
        yield return _updateCurrentStateActionWaitTime;

        if (_botBehaviourManager.Target != null && _botBehaviourManager.TargetShipBehaviour != null)
        {
            // This ship's own critical state takes priority and sets CriticalChase on each tick.
            // The target's critical state instead triggers a boost-evade on one tick in three.
            if (_shipBehaviour.IsCritical)
            {
                _setCriticalChase();
            }
            else
            {
                if (_botBehaviourManager.TargetShipBehaviour.IsCritical)
                {
                    // prevents PLAYER from exploiting weakened bot critical behaviour
                    if (Random.Range(0, 3) == 0)
                    {
                        SetBoostEvade(_botBehaviourManager.Target.transform.position);
                    }
                }
            }

            _setStateAction();
        }

        _updateCurrentStateActionCoroutine = _updateCurrentStateAction();
        StartCoroutine(_updateCurrentStateActionCoroutine);
    }

    private void HandleOnSurvivalGameFinishedEvent(SurvivalGameFinishedEvent e)
    {
        // Only the mapping loop is stopped. The invoke loop keeps running, and with _stateAction
        // fixed to Idle, later boost requests change CurrentState but no longer pick another
        // action.
        StopCoroutine(_updateCurrentStateActionCoroutine);

        CurrentState = States.Idle;
        _stateAction = Idle;
    }
}
