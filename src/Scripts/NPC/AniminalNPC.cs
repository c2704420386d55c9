/*
 * Layers animator flags over the movable NPC base. Idle and move state changes set "isInteracting"
 * to the opposite of their state. A talk-button event instead forces the interact pose, clears
 * idle and moving, and disables movement.
 */
using System.Collections;
using UnityEngine;

public class AniminalNPC : MovableNPC
{
    private bool isInteracting;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        isInteracting = true;
        // The subscription is removed again in OnDestroy.
        triggerTalkButton += SetInteractState;
    }

    private void OnDestroy()
    {
        triggerTalkButton -= SetInteractState;
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void SetIdleState(bool state)
    {
        base.SetIdleState(state);
        isInteracting = !state;
        anim.SetBool("isInteracting", isInteracting);
    }

    protected override IEnumerator SetMoveState(bool state)
    {
        yield return base.SetMoveState(state);
        isInteracting = !state;
        anim.SetBool("isInteracting", isInteracting);
        // Cleared only after the awaited base coroutine has run to its end.
        moveWaitCoroutine = null;
    }

    private void SetInteractState()
    {
        isIdle = false;
        anim.SetBool("isIdle", isIdle);

        isMoving = false;
        anim.SetBool("isMoving", isMoving);

        isInteracting = true;
        anim.SetBool("isInteracting", isInteracting);

        // Nothing in this class sets canMove back to true.
        canMove = false;
        AudioManager.instance?.PlaySFX(9, null);
    }
}
