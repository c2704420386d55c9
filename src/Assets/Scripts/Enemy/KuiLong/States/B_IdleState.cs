/*
 * KuiLong idle: it stops horizontal motion but keeps vertical speed, counts down idleDuration,
 * then switches to the move state.
 */
using UnityEngine;

public class B_IdleState : B_GroundState
{
    /// <summary>
    /// Own copy of the boss reference, because the base class keeps its field private.
    /// </summary>
    private KuiLong boss;

    public B_IdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss)
        : base(_enemyBase, _stateMachine, _animBoolName, _boss)
    {
        boss = _boss;
    }

    public override void Enter()
    {
        base.Enter();
        stateTimer = boss.idleDuration;
        boss.SetVelocity(0f, rb.velocity.y);
    }

    public override void Update()
    {
        base.Update();

        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
            return;
        }
        stateMachine.ChangeState(boss.b_moveState);
    }
}
