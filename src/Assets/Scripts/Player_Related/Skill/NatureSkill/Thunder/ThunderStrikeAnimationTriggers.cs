/*
 * Destroys the strike object when its animation ends. At the damage event, it puts the thundered
 * ailment on each Enemy among the strike's colliders without dealing direct damage.
 */
using UnityEngine;

public class ThunderStrikeAnimationTriggers : MonoBehaviour
{
    ThunderStrike_Controller thunderStrike => GetComponentInParent<ThunderStrike_Controller>();

    private void DestroyThunderStrike()
    {
        Destroy(thunderStrike.gameObject);
    }

    private void ThunderStrikeDamage()
    {
        foreach (Collider2D collider in thunderStrike.GetAllColliders())
        {
            Enemy enemy = collider.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemy.enemyStats.ApplyThunderedAilment();
            }
        }
    }
}
