/// <summary>
/// Necromancer skill three: leaving the state marks the skill not ready and sets its timer to the
/// full cooldown.
/// </summary>
public class NecromancerSkillThreeState : NecromancerSkillState
{
    public NecromancerSkillThreeState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
    }

    public override void Exit()
    {
        base.Exit();
        enemy.skillThreeReady = false;
        enemy.skillThreeTimer = enemy.skillThreeCooldown;
    }
}
