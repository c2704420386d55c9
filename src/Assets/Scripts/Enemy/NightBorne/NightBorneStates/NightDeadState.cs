/// <summary>
/// Puts a NightBorne into its dead state. On entry it closes the counter-attack window and halts
/// the enemy. After the death animation's finish trigger, the next Update starts FadeOut.
/// </summary>
public class NightDeadState : EnemyState
{
    private NightBorne enemy;

    public NightDeadState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, NightBorne _enemy) : base(_enemyBase, _stateMachine, _animBoolName)
    {
        this.enemy = _enemy;
    }

    public override void Enter()
    {
        enemy.CloseCounterAttackWindow();

        base.Enter();

        enemy.SetVelocity(0, 0);
    }

    public override void Exit()
    {
        base.Exit();
    }

    public override void Update()
    {
        base.Update();

        // Clearing the flag first means the fade starts only once for each finish trigger.
        if (deadEndTriggerCalled)
        {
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
