/*
 * Slime death: the body stops on entry, and once the death animation finishes, the next Update
 * starts the slime's FadeOut coroutine.
 */
using UnityEngine;

public class SlimeDeadState : EnemyState
{
    private Slime enemy;
    public SlimeDeadState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Slime _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        enemy = _enemy;
    }

    public override void Enter()
    {
        base.Enter();
        enemy.SetVelocity(0, 0);
    }

    public override void Update()
    {
        base.Update();
        if (deadEndTriggerCalled)
        {
            // Reset before starting, so each finish trigger starts one fade-out and not one per
            // frame.
            deadEndTriggerCalled = false;
            enemy.StartCoroutine(enemy.FadeOut());
        }
    }

    public override void AnimationFinishTrigger()
    {
        base.AnimationFinishTrigger();
        deadEndTriggerCalled = true;
    }
}
