/*
 * Theresa idle in stage C1: entry stops all motion, and each Update holds horizontal speed at zero
 * until the second stage begins.
 */
using UnityEngine;

public class C1_TheresaIdleState : C1_TheresaGroundState
{
    public C1_TheresaIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Theresa boss)
        : base(_enemyBase, _stateMachine, _animBoolName, boss)
    {
    }

    public override void Enter()
    {
        base.Enter();
        boss.SetVelocity(0f, 0f);
    }

    public override void Update()
    {
        base.Update();

        if (boss.enterSecondState)
            return;

        boss.SetVelocity(0f, rb.velocity.y);
    }
}
