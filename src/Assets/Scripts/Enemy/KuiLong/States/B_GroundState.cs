/*
 * Shared KuiLong ground base; it only stores the boss and adds no behaviour.
 */
using UnityEngine;

public class B_GroundState : EnemyState
{
    private KuiLong boss;

    public B_GroundState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, KuiLong _boss)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }
}
