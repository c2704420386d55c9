/*
 * Ground state for BlueFire. Its Update puts the boss into aggro on each frame the player is
 * detected, and it never changes state itself.
 */
using UnityEngine;

public class C_GroundState : EnemyState
{
    BlueFire boss;
    public C_GroundState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, BlueFire _boss) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        boss = _boss;
    }
    public override void Update()
    {
        base.Update();
        if (boss.detectedPlayer)
        {
            boss.SetEnemyIntoAggro();
        }
    }
}
