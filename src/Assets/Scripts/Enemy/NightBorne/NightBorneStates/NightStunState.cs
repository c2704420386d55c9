/*
 * Stuns NightBorne for stunDuration seconds, pushes it back on entry and returns it to idle when
 * the time is up. On exit it starts the enemy's stun busy coroutine and clears the stored stun
 * direction.
 */
using UnityEngine;

public class NightStunState : EnemyState
{
    // 敌人状态机和敌人组件存储对象
    private NightBorne enemy;

    // 构造函数
    public NightStunState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, NightBorne _enemy)
        : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.enemy = _enemy;
    }

    // 开始播放 动画
    public override void Enter()
    {
        // 保留预设逻辑
        base.Enter();

        // Entering stun also forces aggro, which stops the attack rate ramp, so the enemy is
        // hostile once the stun ends.
        enemy.SetEnemyIntoAggro();

        // 计时器重置 起始计时
        stateTimer = enemy.stunDuration;

        // 设置移动速度
        if (enemy.relativeStunDir != 0) // 敌人与眩晕不是同方向 准备会被击退
        {
            // The horizontal push is stunPower.x reversed and scaled by relativeStunDir ×
            // facingRight: with stunPower.x 5, facingRight 1 and relativeStunDir 1, the x velocity
            // is -5. This branch returns, so the counter below is not raised.
            enemy.SetVelocity(enemy.stunPower.x * -1 * (enemy.relativeStunDir * enemy.facingRight), enemy.stunPower.y);
            return;
        }
        else // 敌人与眩晕是同方向 准备不会被击退
        {
            enemy.SetVelocity(enemy.stunPower.x * -1 * enemy.facingRight, enemy.stunPower.y);
        }

        // 增加减速次数
        if (enemy.currentAttackSpeedImproveTimes < enemy.maxAttackSpeedImproveTimes)
        {
            // This is reached only when relativeStunDir is zero, and the count stops at
            // maxAttackSpeedImproveTimes.
            enemy.currentAttackSpeedImproveTimes += 1;
        }
    }

    // 结束播放 动画
    public override void Exit()
    {
        // 保留预设逻辑
        base.Exit();

        // 协程修改 启动眩晕状态的改变状态的冷却时间
        enemy.StartCoroutine(enemy.BusyFor(0f, "Stun"));

        // The direction is reset so the next stun with no direction set uses the push based only
        // on facing.
        enemy.relativeStunDir = 0;
    }

    // 逻辑更新
    public override void Update()
    {
        // 保留预设逻辑
        base.Update();

        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        else
        {
            // 回到 idleState
            stateMachine.ChangeState(enemy.idleState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }
}
