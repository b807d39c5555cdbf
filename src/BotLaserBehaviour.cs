/*
 * Fires the bot's laser at a random rate set by its mode. Update maps CurrentState to a delegate
 * each frame, and FixedUpdate calls it on each physics step, both only while BotBehaviourManager
 * has a target. CurrentState starts as Defensive and is not changed in this class.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BotLaserBehaviour : MonoBehaviour
{
    [HideInInspector] public States CurrentState;

    private BotBehaviourManager _botBehaviourManager;
    private LaserController _laserController;
    private Action _stateAction;

    public enum States
    {
        Hold,
        Defensive,
        Aggressive
    }

    private void Start()
    {
        _botBehaviourManager = GetComponent<BotBehaviourManager>();
        _laserController = GetComponentInParent<LaserController>();
        CurrentState = States.Defensive;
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
            case States.Defensive:
                _stateAction = Defensive;
                break;
            case States.Aggressive:
                _stateAction = Aggressive;
                break;
        }
    }

    private void FixedUpdate()
    {
        if (_botBehaviourManager.Target == null)
        {
            return;
        }

        // Null until the first Update that has a target.
        if (_stateAction != null)
        {
            _stateAction();
        }
    }

    private void Hold()
    {
    }

    private void Defensive()
    {
        // Range(0, 60) on ints gives 0 to 59, so a laser is requested on about one physics step in
        // 60; Aggressive uses one in 20.
        if (Random.Range(0, 60) == 0)
        {
            _laserController.FireLaser = true;
        }
    }

    private void Aggressive()
    {
        if (Random.Range(0, 20) == 0)
        {
            _laserController.FireLaser = true;
        }
    }
}
