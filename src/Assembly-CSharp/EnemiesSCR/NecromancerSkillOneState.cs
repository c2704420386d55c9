/// <summary>
/// Necromancer skill one: on leaving, it clears the skill's ready flag and restarts its timer from
/// the full cooldown, whatever route leads out.
/// </summary>
public class NecromancerSkillOneState : NecromancerSkillState
{
    public NecromancerSkillOneState(Enemy _enemyBase, EnemyStateMachine _stateMachine, string _animBoolName, Necromancer _enemy) : base(_enemyBase, _stateMachine, _animBoolName, _enemy)
    {
    }

    public override void Exit()
    {
        base.Exit();
        enemy.skillOneReady = false;
        enemy.skillOneTimer = enemy.skillOneCooldown;
    }
}
