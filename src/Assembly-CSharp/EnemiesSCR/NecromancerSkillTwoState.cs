/// <summary>
/// Necromancer skill two: leaving the state marks the skill not ready and sets its timer to the
/// full cooldown, as skills one and three do.
/// </summary>
public class NecromancerSkillTwoState : NecromancerSkillState
{
    public NecromancerSkillTwoState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
    }

    public override void Exit()
    {
        base.Exit();
        enemy.skillTwoReady = false;
        enemy.skillTwoTimer = enemy.skillTwoCooldown;
    }
}
