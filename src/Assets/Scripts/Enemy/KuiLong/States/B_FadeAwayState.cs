/*
 * Hides the boss and brings it back. Entering clears ailments, and when the fade animation ends
 * the boss is moved out of sight under the player. A dead boss is destroyed then. A living one
 * waits a random time and, once the player is grounded, reappears beside the player and switches
 * to B_FadeInState.
 */
using UnityEngine;

public class B_FadeAwayState : EnemyState
{
    private KuiLong boss;

    private bool begin2Wait4FadeIn;
    private bool fadeAwayEndTriggerCalled;

    public B_FadeAwayState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName,KuiLong _boss)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        begin2Wait4FadeIn = false;
        fadeAwayEndTriggerCalled = false;

        boss.kuiLongStats.RemoveAllAilments();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();
        if (fadeAwayEndTriggerCalled)
        {
            boss.SetInVisible();
            if (boss.stats.isDead)
            {
                Object.Destroy(boss.gameObject);
            }
            else
            {
                // Cleared so SetInVisible runs only once per fade.
                fadeAwayEndTriggerCalled = false;
                begin2Wait4FadeIn = true;
                // The wait lies between fadeAwayDuration - 1 and fadeAwayDuration seconds; a
                // duration of 3 gives 2 to 3 s.
                stateTimer = Random.Range(boss.fadeAwayDuration - 1, boss.fadeAwayDuration);
            }
        }

        if (begin2Wait4FadeIn)
        {
            if (stateTimer > 0)
            {
                stateTimer -= Time.deltaTime;
            }   
            else
            {
                // While the player is airborne, the boss stays hidden and checks again every
                // frame.
                if (boss.player.isGrounded)
                {
                    boss.SetVisible();
                    stateMachine.ChangeState(boss.b_fadeInState);
                }
            }
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        fadeAwayEndTriggerCalled = true;
    }
}
