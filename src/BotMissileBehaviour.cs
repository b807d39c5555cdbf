/*
 * Cycles the bot's missile between charging and firing. Update maps CurrentState to a delegate,
 * and FixedUpdate runs it while a target exists. CurrentState starts at Hold, which does nothing,
 * and this class never leaves Hold on its own; once set to Charge it loops Charge, Fire, Charge.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BotMissileBehaviour : MonoBehaviour
{
    [HideInInspector] public States CurrentState;

    private BotBehaviourManager _botBehaviourManager;
    private MissileController _missileController;
    private ShipBehaviour _shipBehaviour;
    private Action _stateAction;

    /// <summary>
    /// Marks that StartCharging was already called in this cycle, so Charge starts the charge once
    /// and then only polls.
    /// </summary>
    private bool _isCharging;

    public enum States
    {
        Hold,
        Charge,
        Fire
    }

    private void Start()
    {
        _botBehaviourManager = GetComponent<BotBehaviourManager>();
        _missileController = GetComponentInParent<MissileController>();
        _shipBehaviour = GetComponentInParent<ShipBehaviour>();
        CurrentState = States.Hold;
    }

    private void Update()
    {
        if (_botBehaviourManager.Target == null)
        {
            return;
        }

        switch (CurrentState)
        {
            case States.Hold:
                _stateAction = Hold;
                break;
            case States.Charge:
                _stateAction = Charge;
                break;
            case States.Fire:
                _stateAction = Fire;
                break;
        }
    }

    private void FixedUpdate()
    {
        if (_botBehaviourManager.Target == null)
        {
            return;
        }

        if (_stateAction != null)
        {
            _stateAction();
        }
    }

    private void Hold()
    {
    }

    private void Charge()
    {
        if (_isCharging)
        {
            if (_shipBehaviour.IsFullyCharged)
            {
                // The new state reaches the delegate only on the next Update, so Charge may run
                // once more in between.
                CurrentState = States.Fire;
            }
        }
        else
        {
            _missileController.StartCharging();
            _isCharging = true;
        }
    }

    private void Fire()
    {
        _missileController.CheckMissileReady();
        CurrentState = States.Charge;
        // Cleared so the next Charge starts a new charge.
        _isCharging = false;
    }
}
