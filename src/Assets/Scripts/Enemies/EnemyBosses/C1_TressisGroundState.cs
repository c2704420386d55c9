/*
 * Shared per-frame decision logic for Tressis's first-phase grounded states (idle, move, attack).
 * Once the second-phase flag is set it decides nothing. Outside aggro it only waits for the player
 * to be detected. In aggro it chooses the next action by priority: skill two, then skill one, then
 * a basic attack.
 */
using UnityEngine;

#region Tressis States

public class C1_TressisGroundState : EnemyState
{
    protected Tressis boss;
    public C1_TressisGroundState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.boss = boss;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        // While the second-phase flag is set, this state neither enters aggro nor picks any
        // attack.
        if (boss.enterSecondState)
            return;

        // If already in aggro mode
        if (boss.isInAggro)
        {
            AggroStateUpdateLogic();
        }
        else if (boss.detectedPlayer)
        {
            // Tressis's override of this call also puts Theresa into aggro, so detecting the
            // player alerts both bosses.
            boss.SetEnemyIntoAggro();
           
        }
    }

    /// <summary>
    /// Any busy or attacking flag blocks every choice. Skills are checked before the pending-flip
    /// test, so a turn in progress holds back only the basic attack.
    /// </summary>
    private void AggroStateUpdateLogic()
    {
        if (boss.isAttacking)
            return;

        if (boss.busyForAttackReturn)
            return;

        if (boss.busyForKnockBackReturn)
            return;

        if (boss.busyForStunReturn)
            return;

        if (boss.skillTwoReady)
        {
            boss.stateMachine.ChangeState(boss.c1_SkillTwoState);
            return;
        }

        if (boss.skillOneReady)
        {
            // The skill-one event fires before the state changes, so listeners run before the
            // skill state's Enter.
            boss.onSkillOneTrigger?.Invoke();
            stateMachine.ChangeState(boss.c1_SkillOneState);
            return;
        }

        if (boss.flipCoroutine != null || boss.flipDelayCoroutine != null)
            return;

        if (boss.canAttack)
        {
            stateMachine.ChangeState(boss.c1_AttackState);
            return;
        }
    }
}
#endregion
