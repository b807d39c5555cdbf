/*
 * Makes its sprite visible and restarts the "shield-hit" animator state from the beginning each
 * time Play is called.
 */
using UnityEngine;

public class ShieldHitAnimationBehaviour : MonoBehaviour {
    public Animator Animator;
    public SpriteRenderer SpriteRenderer;

    public void Play() {
        SpriteRenderer.enabled = true;
        Animator.Play("shield-hit", -1, 0f);
    }
}
