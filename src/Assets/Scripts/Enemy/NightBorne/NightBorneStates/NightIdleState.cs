/*
 * Holds NightBorne still and decides when it walks. While calm it waits four seconds and then
 * patrols once it is grounded. In aggro it moves only when nothing blocks walking: no busy return
 * pending, no attack ready, nothing ahead, not too close to the player, and on the ground. Its
 * Update runs after the ground state's, which may already have changed state this frame.
 */
using UnityEngine;

public class NightIdleState : NightGroundState
{
    private NightBorne enemy;

    public NightIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, NightBorne _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();

        // 如果敌人不在激怒中
        if (enemy.isInAggro == false)
        {
            // 发呆状态计时 进入 移动状态
            stateTimer = 4f;
        }

        // Velocity is cleared on every entry, calm or aggro, so the enemy stops where it switched.
        enemy.SetVelocity(0, 0);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        // 如果敌人在激怒状态
        if (enemy.isInAggro)
        {
            AggroStateUpdateLogic();
        }
        // 如果敌人不在激怒状态
        else
        {
            UnaggroStateUpdateLogic();
        }
    }

    /// <summary>
    /// This needs canAttack to be false: with an attack ready, the enemy stays idle and the ground
    /// state's logic starts the attack instead of a walk.
    /// </summary>
    private void AggroStateUpdateLogic()
    {
        // 如果敌人不在激怒的中断阶段 不需要转向 攻击冷却未完成 没有撞墙 接近亮面 足够接近角色
        if (
            enemy.busyForStunReturn == false &&
            enemy.busyForKnockBackReturn == false &&
            enemy.busyForFlipReturn == false &&
            enemy.busyForAttackReturn == false &&
            enemy.canAttack == false &&
            enemy.isAirAheaded == false &&
            enemy.isWalled == false && // Unaggro Put walled into move logic (to make non stop moving)
            enemy.isSteppedX == false &&
            enemy.TooClose2Player() == false &&
            enemy.isGrounded == true
            )
        {
            // 进入 Move 状态
            stateMachine.ChangeState(enemy.moveState);
            return;
        }
    }

    private void UnaggroStateUpdateLogic()
    {
        // 检查当前状态是否是 Idle 状态 如果不是 之前有动作模式的状态未完成（如移动 不能被打断）则不进行后续逻辑处理
        if (stateMachine.currentState != enemy.idleState)
        {
            // The ground state's Update runs first and may already have switched to move this
            // frame; this check keeps the idle timer from running for a state that is no longer
            // current.
            return;
        }

        // 相对 平静状态 计时结束
        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        else
        {
            // If the timer runs out in the air, the enemy stays idle until it lands and then
            // switches at once.
            if (enemy.isGrounded == true)
            {
                // 进入 Move
                stateMachine.ChangeState(enemy.moveState);
                return;
            }

        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
