/*
 * Move state for Gril: it walks at moveSpeed in its facing direction and turns around every five
 * seconds, and does nothing once the Gril is dead or out of this state.
 */
using UnityEngine;

public class GrilMoveState : EnemyState
{
    private Gril gril;
    public GrilMoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Gril gril) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.gril = gril;
    }

    public override void Enter()
    {
        base.Enter();
        stateTimer = 5f;
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (stateMachine.currentState != gril.moveState || gril.stats.isDead)
        {
            return;
        }
        // facingRight is multiplied by the speed as a signed direction, and vertical speed is kept
        // so gravity still applies.
        gril.SetVelocity(gril.facingRight * gril.moveSpeed, rb.velocity.y);
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
            return;
        }
        gril.Flip();
        stateTimer = 5f;
    }
}
