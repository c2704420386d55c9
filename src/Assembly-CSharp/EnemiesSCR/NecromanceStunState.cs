/*
 * Stun state for the Necromancer. Entering puts it into aggro, starts a repeating blink effect and
 * knocks it back, and after stunDuration it returns to idle. Leaving stops the blink, runs the
 * busy coroutine for "Stun" and clears the stored stun direction.
 */
using UnityEngine;

public class NecromanceStunState : EnemyState
{
    private Necromancer enemy;

    public NecromanceStunState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        enemy.SetEnemyIntoAggro();
        stateTimer = enemy.stunDuration;
        enemy.entityFX.InvokeRepeating("ClearColorBlinkFX", 0, enemy.stunFrequency);
        if (enemy.relativeStunDir != 0)
        {
            // The push is opposite to relativeStunDir times facingRight: facing right (1) with
            // relativeStunDir 1 gives -stunPower.x, a push to the left. With no stored direction
            // it pushes against the facing.
            enemy.SetVelocity(enemy.stunPower.x * -1 * (enemy.relativeStunDir * enemy.facingRight), enemy.stunPower.y);
        }
        else
        {
            enemy.SetVelocity(enemy.stunPower.x * -1 * enemy.facingRight, enemy.stunPower.y);
        }
    }

    public override void Exit()
    {
        base.Exit();
        enemy.entityFX.CancelClearColorBlinkFX();
        enemy.StartCoroutine(enemy.BusyFor(0, "Stun"));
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
        stateMachine.ChangeState(enemy.idleState);
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
