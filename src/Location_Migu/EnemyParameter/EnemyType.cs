/// <summary>
/// The three ranks an enemy can have, from ordinary minion to boss.
/// </summary>
public enum EnemyType
{
    Minion,
    Elite,
    Boss
}
