/*
 * Shade idle: entry stops the body, and the state has no exit logic of its own.
 */
using UnityEngine;

public class ShadeIdleState : EnemyState
{
    private Shade elite;

    public ShadeIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Shade elite)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.elite = elite;
    }

    public override void Enter()
    {
        base.Enter();
        elite.SetVelocity(0, 0);
    }
}
