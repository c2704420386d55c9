/*
 * A thunder strike item effect: SetUpThunderStrike passes player stats to the base SetUp and plays
 * a randomly pitched sound, while GetAllColliders returns whatever lies inside a circle at
 * targetCheck.
 */
using UnityEngine;

public class ThunderStrike_Controller : ItemEffect_Controller
{
    [Header("Sound Effects")]
    public AudioSource thunderStrikeSound;

    [Header("Check info")]
    public Transform targetCheck;
    public float targetCheckRadius;

    /// <summary>
    /// 在范围内获取所有的碰撞体，便于统一处理。
    /// 用于道具子弹和圣剑技能。
    /// </summary>
    public Collider2D[] GetAllColliders()
    {
        // Returns every collider overlapping the circle, with no layer filter, so callers must
        // select the targets themselves.
        return Physics2D.OverlapCircleAll(targetCheck.position, targetCheckRadius);
    }

    /// <summary>
    /// 设置参数，触发音效。
    /// </summary>
    public void SetUpThunderStrike(PlayerStats _playerStats)
    {
        SetUp(_playerStats);
        // The random offset between -0.1 and 0.1 is added to the current pitch, so strikes sound
        // slightly different.
        thunderStrikeSound.pitch += UnityEngine.Random.Range(-0.1f, 0.1f);
        thunderStrikeSound.Play();
    }

    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Draws the same circle GetAllColliders tests, to help tune the radius in the editor.
        Gizmos.DrawWireSphere(targetCheck.position, targetCheckRadius);
    }
}
