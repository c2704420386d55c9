/*
 * On entering the stage C2 skill, Theresa turns toward the target once.
 */
using UnityEngine;

public class C2_TheresaSkillState : EnemyState
{
    private Theresa boss;

    public C2_TheresaSkillState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Theresa boss)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.boss = boss;
    }

    public override void Enter()
    {
        base.Enter();
        // Flipping is allowed only for this one turn and is locked again right after.
        boss.canFlip = true;
        boss.SetTowardTressis();
        boss.canFlip = false;
    }
}
