/*
 * Knocks a stunned skeleton back, blinks it red for the stun time, then returns it to battle idle.
 * Enter sets the timer, starts the blink and sets the knockback velocity. Update counts the timer
 * down. Exit stops the blink, starts a zero-length Stun busy coroutine and clears the stored stun
 * direction.
 */
using UnityEngine;

public class SkeletonStunState : EnemyState
{
    private Skeleton enemy;
    public SkeletonStunState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Skeleton _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        stateTimer = enemy.stunDuration;
        enemy.entityFX.InvokeRepeating("RedColorBlinkFX", 0, enemy.stunFrequency);
        // if relativeDir is left (-1)
        if (enemy.relativeStunDir != 0)
        {
            // The x push is stunPower.x times -1 times relativeStunDir times facingRight; for
            // example, facing 1 with direction -1 gives +stunPower.x.
            enemy.SetVelocity(
            enemy.stunPower.x * -1 * (enemy.relativeStunDir * enemy.facingRight), 
            enemy.stunPower.y);
        }
        else{
            // With no stored direction, the slime is pushed away from the way it faces.
            enemy.SetVelocity(
            enemy.stunPower.x * -1 * enemy.facingRight,
            enemy.stunPower.y);
        }
    }

    public override void Exit()
    {
        base.Exit();
        enemy.entityFX.CancelRedColorBlinkFX();
        enemy.StartCoroutine(enemy.BusyFor(0, "Stun"));
        // Resetting the direction to 0 means a later stun with no direction set uses the facing
        // branch.
        enemy.relativeStunDir = 0;
    }

    public override void Update()
    {
        base.Update();
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
            return;
        }
        stateMachine.ChangeState(enemy.battleIdleState);
    }
}
