/*
 * Rotates the parent object so a bot aims at the target held by the BotBehaviourManager on the
 * same object. Update maps CurrentState to a delegate each frame, and FixedUpdate runs that
 * delegate, so a state change applies from the next physics step after a frame. Both skip while
 * there is no target. The aiming states sometimes re-roll a lead fraction, then point at the
 * target's position plus its move vector scaled by that fraction.
 */
using UnityEngine;

public class BotAimBehaviour : MonoBehaviour
{
    public enum States
    {
        None,
        Random,
        NearTarget,
        Precise
    }

    private BotBehaviourManager _botBehaviourManager;
    private System.Action _stateAction;
    /// <summary>
    /// Scales the target's MoveVector: a positive value leads ahead of the target and a negative
    /// one aims behind it. It starts at 0, so the aim is exact until the first re-roll.
    /// </summary>
    private float _targetAimVectorFraction;

    public States CurrentState;

    // Use this for initialization
    private void Start()
    {
        _botBehaviourManager = GetComponent<BotBehaviourManager>();
        CurrentState = States.NearTarget;
    }

    // Update is called once per frame
    private void Update()
    {
        if (_botBehaviourManager.Target == null)
        {
            return;
        }

        switch (CurrentState)
        {
            case States.None:
                _stateAction = None;
                break;
            case States.Random:
                _stateAction = Random;
                break;
            case States.NearTarget:
                _stateAction = NearTarget;
                break;
            case States.Precise:
                _stateAction = Precise;
                break;
        }
    }

    private void FixedUpdate()
    {
        if (_botBehaviourManager.Target == null)
        {
            return;
        }

        // Stays null until Update has run once with a target.
        if (_stateAction != null)
        {
            _stateAction();
        }
    }

    private void None()
    {
    }

    private void Random()
    {
        // The integer Range excludes 50, so this fires on roughly one fixed step in 50.
        if (UnityEngine.Random.Range(0, 50) == 0)
        {
            transform.parent.rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0f, 360f)));
        }
    }

    private void NearTarget()
    {
        if (UnityEngine.Random.Range(0, 40) == 0)
        {
            // This spread of ±0.3 of the move vector is wider than Precise's ±0.1.
            _targetAimVectorFraction = UnityEngine.Random.Range(-0.3f, 0.3f);
        }

        Aim();
    }

    private void Precise()
    {
        if (UnityEngine.Random.Range(0, 40) == 0)
        {
            _targetAimVectorFraction = UnityEngine.Random.Range(-0.1f, 0.1f);
        }

        Aim();
    }

    private void Aim()
    {
        var targetMoveVector = _botBehaviourManager.Target.GetComponentInParent<MoveController>().MoveVector;
        // Example: a target at (4,0) moving at (2,0), with a fraction of 0.25 and the bot at the
        // origin, gives (4.5,0).
        var targetDirectionVector = (Vector2) _botBehaviourManager.Target.transform.position + targetMoveVector * _targetAimVectorFraction - (Vector2) transform.position;
        targetDirectionVector.Normalize();
        // Atan2 gives the angle from +x, so (0,1) gives 90 degrees of rotation about z.
        var rot_z = Mathf.Atan2(targetDirectionVector.y, targetDirectionVector.x) * Mathf.Rad2Deg;
        transform.parent.rotation = Quaternion.Euler(0, 0, rot_z);
    }
}
