/*
 * First- and second-phase states for the Tressis boss. Idle, move and attack extend the ground
 * state, so the ground state's skill and attack choice runs first in each of their Update calls,
 * before their own logic. The skill, stun, revive and second-phase states extend EnemyState
 * directly. They make no aggro choices and leave only when their own animation event or timer
 * fires. Revive hands off to the second-phase skill state, which has no exit of its own.
 */
using UnityEngine;

#region Tressis States

public class C1_TressisIdleState : C1_TressisGroundState
{
    public C1_TressisIdleState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName, boss) { }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void Enter()
    {
        base.Enter();

        // Stops all motion on entry, including vertical velocity.
        boss.SetVelocity(0f, 0f);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (boss.enterSecondState)
            return;

        // Afterwards only horizontal motion is held at zero, so gravity still acts.
        boss.SetVelocity(0f, rb.velocity.y);

        if (boss.isInAggro)
        {
            AggroStateUpdateLogic();
        }
    }

    private void AggroStateUpdateLogic()
    {
        if (boss.busyForStunReturn)
            return;

        if (boss.busyForKnockBackReturn)
            return;

        if (boss.busyForFlipReturn)
            return;

        if (boss.busyForAttackReturn)
            return;

        if (boss.isAttacking)
            return;

        // These conditions mirror the move state's exits: the boss starts walking only when none
        // of the move state's reasons to stop apply. This keeps the two states from switching back
        // and forth every frame.
        if (!boss.canAttack && !boss.isAirAheaded && !boss.isWalled && !boss.isSteppedX && !boss.TooClose2Player() && boss.isGrounded)
        {
            stateMachine.ChangeState(boss.c1_MoveState);
        }
    }
}

public class C1_TressisMoveState : C1_TressisGroundState
{
    public C1_TressisMoveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName, boss) { }
    
    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (boss.enterSecondState)
            return;

        if (!boss.isInAggro)
        {
            boss.stateMachine.ChangeState(boss.c1_IdleState);
            return;
        }

        AggroStateUpdateLogic();
    }

    /// <summary>
    /// Each busy flag, an obstacle ahead, being too close, or being able to attack sends the boss
    /// back to idle. From idle, the ground logic makes the attack choice.
    /// </summary>
    private void AggroStateUpdateLogic()
    {
        if (boss.busyForStunReturn)
        {
            stateMachine.ChangeState(boss.c1_IdleState);
            return;
        }

        if (boss.busyForKnockBackReturn)
        {
            stateMachine.ChangeState(boss.c1_IdleState);
            return;
        }

        if (boss.busyForFlipReturn)
        {
            stateMachine.ChangeState(boss.c1_IdleState);
            return;
        }

        if (boss.busyForAttackReturn)
        {
            stateMachine.ChangeState(boss.c1_IdleState);
            return;
        }

        if (boss.isAttacking)
            return;

        if (boss.isAirAheaded || boss.isWalled || boss.isSteppedX)
        {
            stateMachine.ChangeState(boss.c1_IdleState);
            return;
        }

        if (boss.TooClose2Player())
        {
            stateMachine.ChangeState(boss.c1_IdleState);
            return;
        }

        if (boss.canAttack)
        {
            stateMachine.ChangeState(boss.c1_IdleState);
        }
        else
        {
            // Example: direction 1, speed 4 and multiplier 1.5 give 6 units per second
            // horizontally; vertical velocity is kept.
            boss.SetVelocity(boss.moveDirection * boss.moveSpeed * boss.aggroStateSpeedMultiplier, rb.velocity.y);
        }
    }
}

public class C1_TressisAttackState : C1_TressisGroundState
{
    public C1_TressisAttackState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName, boss) { }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // Set by the attack animation's end event. Update reads it to return to idle.
        attackEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();

        boss.isAttacking = true;
    }

    public override void Exit()
    {
        base.Exit();

        boss.isAttacking = false;
    }

    public override void Update()
    {
        base.Update();

        if (attackEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.c1_IdleState);
        }
    }
}

public class C1_TressisSkillOneState : EnemyState
{
    private Tressis boss;
    public C1_TressisSkillOneState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName) { this.boss = boss; }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        skillEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();

        // isAttacking stays true for the whole skill, so the ground logic picks nothing else
        // meanwhile.
        boss.isAttacking = true;
    }

    public override void Exit()
    {
        base.Exit();

        boss.isAttacking = false;
        // Clearing the ready flag lets SkillOneController start counting the cooldown again.
        boss.skillOneReady = false;
    }

    public override void Update()
    {
        base.Update();

        if (skillEndTriggerCalled)
        {
            boss.stateMachine.ChangeState(boss.c1_IdleState);
        }
    }
}

public class C1_TressisSkillTwoState : EnemyState
{
    private Tressis boss;
    public C1_TressisSkillTwoState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName) { this.boss = boss; }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        skillEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();

        boss.isAttacking = true;
        // Turning toward Theresa while flipping is still allowed, then locking facing, keeps the
        // boss aimed at her for the whole skill.
        boss.SetTowardTheresa();
        boss.canFlip = false;
    }

    public override void Exit()
    {
        base.Exit();

        boss.isAttacking = false;
        boss.skillTwoReady = false;
        // Exit restores flipping and clears skillTwoReady, which restarts the skill-two cooldown.
        boss.canFlip = true;
    }

    public override void Update()
    {
        base.Update();

        if (skillEndTriggerCalled)
        {
            boss.stateMachine.ChangeState(boss.c1_IdleState);
        }
    }
}

public class C1_TressisStunState : EnemyState
{
    private Tressis boss;
    public C1_TressisStunState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis _boss) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.boss = _boss;
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void Enter()
    {
        base.Enter();

        // Counts down from stunDuration in Update, then returns to idle.
        stateTimer = boss.stunDuration;
    }

    public override void Exit()
    {
        base.Exit();

        // Exit runs on any transition out of the stun, so this cleanup happens even if the timer
        // did not run out.
        boss.StartCoroutine(boss.BusyFor(0, "Stun"));
        boss.relativeStunDir = 0;
    }

    public override void Update()
    {
        base.Update();

        if (stateTimer > 0)
        {
            stateTimer -= Time.deltaTime;
        }
        else
        {
            stateMachine.ChangeState(boss.c1_IdleState);
        }
    }
}

public class C1_TressisReviveState : EnemyState
{
    private Tressis boss;
    public C1_TressisReviveState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName) { this.boss = boss; }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        // Set by the revive animation's end event; Update then moves to the second-phase skill
        // state.
        reviveEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();

        // All ailments are cleared on entry to the revive.
        boss.enemyStats.FreeOfAllAilments(true);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (reviveEndTriggerCalled)
        {
            stateMachine.ChangeState(boss.c2_SkillState);
        }
    }
}

public class C2_TressisSkillState : EnemyState
{
    private Tressis boss;
    public C2_TressisSkillState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName) { this.boss = boss; }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
    }

    public override void Enter()
    {
        base.Enter();

        // Flipping is briefly enabled so the turn toward Theresa is not blocked by the lock set in
        // Death, then locked again.
        boss.canFlip = true;

        boss.SetTowardTheresa();

        boss.canFlip = false;

        // Applies the distance-based reduction once, on entry.
        boss.TheresaGetFlower();
    }

    public override void Exit()
    {
        base.Exit();
    }

    /// <summary>
    /// Adds nothing to the base update, so this state stays until something else changes the state.
    /// </summary>
    public override void Update()
    {
        base.Update();
    }
}

public class C2_TressisDeadState : EnemyState
{
    private Tressis boss;
    public C2_TressisDeadState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Tressis boss) : base(_enemyBase, _stateMachine, _animBoolName) { this.boss = boss; }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();

        deadEndTriggerCalled = true;
    }

    public override void Enter()
    {
        base.Enter();
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        if (deadEndTriggerCalled)
        {
            // The flag is cleared before the fade starts, so FadeOut starts only once per
            // animation event instead of every frame.
            deadEndTriggerCalled = false;
            boss.StartCoroutine(boss.FadeOut());
        }
    }
}
#endregion
