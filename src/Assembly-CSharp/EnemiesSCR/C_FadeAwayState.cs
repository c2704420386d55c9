/*
 * Fade-away state of the BlueFire boss. When the fade animation ends, the boss is hidden and then
 * destroyed if its stats mark it dead, or kept invisible for a random wait. During that wait a
 * pending need2Dead request starts the BlueFireFadeIn coroutine once. The boss returns through the
 * fade-in state only after the wait runs out, the player is grounded and no coroutine is stored on
 * the boss.
 */
using UnityEngine;

public class C_FadeAwayState : EnemyState 
{
    BlueFire boss;
    bool begin2Wait4FadeIn;
    bool fadeAwayEndTriggerCalled;
    public C_FadeAwayState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, BlueFire _boss) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }
    public override void Enter() 
    {
        base.Enter();
        begin2Wait4FadeIn = false;
        fadeAwayEndTriggerCalled = false;
        boss.stats.RemoveAllAilments();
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
                GameObject.Destroy(boss.gameObject);
            }
            else
            {
                fadeAwayEndTriggerCalled = false;
                begin2Wait4FadeIn = true;
                // With float arguments Random.Range picks a wait between fadeAwayDuration minus
                // one and fadeAwayDuration seconds, for example 2 to 3 seconds when the duration
                // is 3.
                stateTimer = Random.Range(boss.fadeAwayDuration - 1, boss.fadeAwayDuration);
            }
        }
        if (begin2Wait4FadeIn) 
        {
            if (boss.need2Dead && boss.coroutine == null)
            {
                boss.coroutine = boss.StartCoroutine(boss.BlueFireFadeIn());
                return;
            }
            if (stateTimer > 0)
            {
                stateTimer -= Time.deltaTime;
                return;
            }
            if (boss.player.isGrounded)
            {
                if (boss.coroutine != null)
                {
                    return;
                }
                boss.SetVisible();
                stateMachine.ChangeState(boss.c_FadeInState);
                return;
            }
        }
    }
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        fadeAwayEndTriggerCalled = true;
    }
}
