/*
 * Picks and carries out a bot's attacks with three self-restarting coroutine loops, each running
 * every 0.3 seconds. _decideAttack sets CurrentState from the charge flag on ShipBehaviour and the
 * target distance kept by BotBehaviourManager. _updateCurrentStateAction maps that state onto the
 * _stateAction delegate, and _invokeCurrentStateAction calls the delegate. Because mapping and
 * calling are separate loops, a new state can wait one more tick before its action runs. FireMelee
 * and FireMissile succeed one time in four and send the state back to Idle, the only state from
 * which an uncharged bot picks a new attack.
 */
using System;
using System.Collections;
using UnityEngine;

public class BotAttackBehaviour : MonoBehaviour
{
    /// <summary>
    /// Written by _decideAttack and by the fire actions, and read by _setStateAction to choose the
    /// delegate.
    /// </summary>
    [HideInInspector] public States CurrentState;

    private WaitForSeconds _decideAttackWaitTime = new WaitForSeconds(0.3f);
    private WaitForSeconds _invokeCurrentStateActionWaitTime = new WaitForSeconds(0.3f);
    private WaitForSeconds _updateCurrentStateActionWaitTime = new WaitForSeconds(0.3f);
    private BotBehaviourManager _botBehaviourManager;
    private LaserController _laserController;
    private MissileController _missileController;
    private MeleeController _meleeController;
    private ShipBehaviour _shipBehaviour;
    /// <summary>
    /// Null until the first mapping tick with a target, so the invoke loop does nothing before
    /// then.
    /// </summary>
    private Action _stateAction;

    public enum States
    {
        ChargingUp,
        FireLaser,
        FireMissile,
        FireMelee,
        Idle
    }

    private void Start()
    {
        _botBehaviourManager = GetComponent<BotBehaviourManager>();
        _laserController = GetComponentInParent<LaserController>();
        _missileController = GetComponentInParent<MissileController>();
        _meleeController = GetComponentInParent<MeleeController>();
        _shipBehaviour = GetComponentInParent<ShipBehaviour>();
        CurrentState = States.Idle;

        StartCoroutine(_decideAttack());
        StartCoroutine(_invokeCurrentStateAction());
        StartCoroutine(_updateCurrentStateAction());
    }

    /// <summary>
    /// Starts missile charging unless MissileController reports that charging is blocked, and never
    /// changes CurrentState itself.
    /// </summary>
    private void ChargingUp()
    {
        if (_missileController.PreventMissileCharging() == false)
        {
            _missileController.StartCharging();
        }
    }

    private IEnumerator _invokeCurrentStateAction()
    {
        yield return _invokeCurrentStateActionWaitTime;

        if (_botBehaviourManager.Target != null && _stateAction != null)
        {
            _stateAction();
        }

        // Each run ends by starting a fresh copy of itself, which gives a fixed-delay loop without
        // Update.
        StartCoroutine(_invokeCurrentStateAction());
    }

    private IEnumerator _decideAttack()
    {
        yield return _decideAttackWaitTime;

        if (_botBehaviourManager.Target != null)
        {
            // Being fully charged overrides any current state: melee beyond 100 units, missile
            // otherwise.
            if (_shipBehaviour.IsFullyCharged)
            {
                if (_botBehaviourManager.DistanceFromTarget > 100)
                {
                    CurrentState = States.FireMelee;
                }
                else
                {
                    CurrentState = States.FireMissile;
                }
            }
            else
            {
                // Uncharged, a new choice is made only from Idle, and FireLaser and ChargingUp
                // never reset the state, so they persist until the ship is fully charged. At
                // exactly 70 or 100 units no branch matches and the state stays Idle.
                if (CurrentState == States.Idle)
                {
                    if (_botBehaviourManager.DistanceFromTarget > 100)
                    {
                        CurrentState = States.FireLaser;
                    }
                    else if (_botBehaviourManager.DistanceFromTarget > 70 &&
                             _botBehaviourManager.DistanceFromTarget < 100)
                    {
                        CurrentState = States.ChargingUp;
                    }
                    else if (_botBehaviourManager.DistanceFromTarget < 70)
                    {
                        CurrentState = States.FireLaser;
                    }
                }
            }
        }

        // in case bot leaves melee/arena without firing
        else if (_shipBehaviour.IsFullyCharged)
        {
            // With no target the other two loops do nothing, so the delegate is set and FireMelee
            // is called here directly, again on each tick while the ship stays fully charged.
            CurrentState = States.FireMelee;
            _stateAction = FireMelee;
            FireMelee();
        }

        StartCoroutine(_decideAttack());
    }

    private void FireLaser()
    {
        // Range(0, 4) on ints yields 0 to 3, so the laser is requested on about one tick in four,
        // and the state is left unchanged.
        if (UnityEngine.Random.Range(0, 4) == 0)
        {
            _laserController.FireLaser = true;
        }
    }

    private void FireMelee()
    {
        if (UnityEngine.Random.Range(0, 4) == 0)
        {
            _meleeController.StartMelee();
            CurrentState = States.Idle;
        }
    }

    private void FireMissile()
    {
        if (UnityEngine.Random.Range(0, 4) == 0)
        {
            _missileController.CheckMissileReady();
            CurrentState = States.Idle;
        }
    }

    private void Idle()
    {
    }

    private void _setStateAction()
    {
        switch (CurrentState)
        {
            case States.ChargingUp:
                _stateAction = ChargingUp;
                break;
            case States.FireLaser:
                _stateAction = FireLaser;
                break;
            case States.FireMelee:
                _stateAction = FireMelee;
                break;
            case States.FireMissile:
                _stateAction = FireMissile;
                break;
            case States.Idle:
                _stateAction = Idle;
                break;
        }
    }

    private IEnumerator _updateCurrentStateAction()
    {
        yield return _updateCurrentStateActionWaitTime;

        if (_botBehaviourManager.Target != null)
        {
            _setStateAction();
        }

        StartCoroutine(_updateCurrentStateAction());
    }
}
