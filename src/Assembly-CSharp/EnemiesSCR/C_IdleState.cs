/*
 * Idle state of the BlueFire boss: on entry it stops horizontal motion but keeps vertical speed,
 * counts down blueFireIdleDuration, then switches to the move state.
 */
using UnityEngine;

public class C_IdleState : C_GroundState
{
    BlueFire boss;
    public C_IdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, BlueFire _boss): base(_enemyBase,_stateMachine, _animBoolName, _boss)
    {
        boss = _boss;
    }
    public override void Enter() 
    {
        base.Enter();
        stateTimer = boss.blueFireIdleDuration;
        boss.SetVelocity(0f, rb.velocity.y);
    }
    public override void Exit() 
    { 
        base.Exit();
    }
    public override void Update() 
    {
        base.Update();
        // A duration of zero or less sends the boss to the move state on the first Update.
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
            return;
        }
        stateMachine.ChangeState(boss.c_MoveState);
    }
}
