/*
 * Walks NightBorne. While calm it patrols in its facing direction for 7.5 seconds and then rests
 * in idle. In aggro it walks along moveDirection at a raised speed, but falls back to idle when a
 * busy return is pending, the way ahead is blocked, the player is too close or an attack is ready,
 * and leaves the next decision to idle and the ground state.
 */
using UnityEngine;

public class NightMoveState : NightGroundState
{
    private NightBorne enemy;
    public NightMoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, NightBorne _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();

        // 如果敌人不在激怒中
        if (enemy.isInAggro == false)
        {
            // 设置平静状态的移动计时
            stateTimer = 7.5f;
        }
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
            // Aggro speed is moveSpeed × aggroStateSpeedMultiplier along moveDirection, with
            // vertical velocity kept; a speed of 2 and a multiplier of 1.5 give 3.
            AggroStateUpdateLogic();
        }
        // 如果敌人不在激怒状态
        else
        {
            UnaggroStateUpdateLogic();
        }
    }

    // 如果敌人在激怒状态
    private void AggroStateUpdateLogic()
    {
        // 如果敌人处于中断状态 或者 正在攻击 回到 Idle
        if (enemy.busyForStunReturn == true)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        if (enemy.busyForKnockBackReturn == true)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        if (enemy.busyForFlipReturn == true)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        if (enemy.busyForAttackReturn == true)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        // 如果敌人决定转向 或者 碰壁 或者 接近亮面 回到 Idle
        if (enemy.isAirAheaded == true || enemy.isWalled == true || enemy.isSteppedX == true)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        // 如果敌人离角色太近 回到 Idle
        if (enemy.TooClose2Player() == true)
        {
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        // 如果敌人的攻击冷却好了 回到 Idle
        if (enemy.canAttack)
        {
            // With an attack ready, move gives way to idle, which does not walk while canAttack is
            // true.
            stateMachine.ChangeState(enemy.idleState);
            return;
        }

        // Move
        enemy.SetVelocity(enemy.moveDirection * enemy.moveSpeed * enemy.aggroStateSpeedMultiplier, rb.velocity.y);
    }

    // 如果敌人不在激怒状态
    private void UnaggroStateUpdateLogic()
    {
        // 如果当前状态不是 moveState 不执行后续逻辑
        if (stateMachine.currentState != enemy.moveState)
        {
            // The ground state's Update may already have switched state this frame; returning here
            // keeps an old move state from setting velocity.
            return;
        }

        // The calm patrol follows facingRight, which NightBorne's flip controller reverses at
        // ledges and walls, so the walk carries on the other way instead of stopping.
        enemy.SetVelocity(enemy.facingRight * enemy.moveSpeed, rb.velocity.y);

        // 如果计时没有完成
        if (stateTimer > 0)
        {
            // 减少计时
            stateTimer -= Time.deltaTime;
        }
        // 如果计时完成 回到 Idle
        else
        {
            // Together with idle's four-second timer, a calm enemy cycles through 4 s standing and
            // 7.5 s walking.
            stateMachine.ChangeState(enemy.idleState);
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

}
