/*
 * Runs the Tressis boss's animation-time hooks. Some hooks defer to the shared enemy trigger
 * logic. Others spawn a hit effect, a sword or a flower from prefabs on the Tressis component
 * found in a parent object, and hand that boss to each spawned object. The sound hooks pass clips
 * and pitches stored on the same component to the boss or to the shared AudioManager.
 */
using UnityEngine;

public class TressisAnimationTriggers : EnemeyAnimationTriggers
{
    /// <summary>
    /// This is expression-bodied, so every read of boss runs GetComponentInParent again rather than
    /// using a cached reference.
    /// </summary>
    private Tressis boss => GetComponentInParent<Tressis>();

    #region Trrigger region
    protected override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }

    protected override void AttackCome2CoolDown()
    {
        base.AttackCome2CoolDown();
    }

    protected override void AttackTrigger()
    {
        base.AttackTrigger();

        // The hit effect is spawned at the player's center and parented to the player, so it moves
        // with them while it fades.
        GameObject hit = Instantiate(boss.tressisHit, boss.player.playerCenterTransform.position, Quaternion.identity);
        hit.transform.parent = boss.player.transform;

        hit.GetComponent<Hit_Controller>().SetupHit(Color.white);
    }

    private void SkillOneTrigger()
    {
        // The sword starts at the boss's attack check point and receives the boss. The base attack
        // trigger runs only after the sword has been created.
        GameObject sword = Instantiate(boss.swordPrefab, boss.attackCheck.position, Quaternion.identity);
        sword.GetComponent<TressisSword_Controllers>().SetupSword(boss);

        base.AttackTrigger();
    }

    private void SkillTwoTrigger()
    {
        // The flower spawns at its own generate point on the boss rather than at the attack check
        // point.
        GameObject flower = Instantiate(boss.flowerPrefab, boss.flowerGenerateTransform.position, Quaternion.identity);
        flower.GetComponent<TressisFlower_Controller>().SetupFlower(boss);
    }

    #region After story event region
    private void EnterSecondPhase()
    {
        boss.EnterSecondPhase();
        boss.enemyStats.FreeOfAllAilments(false);   // 第二形态时 消除所有异常值
        boss.enemyStats.invincibleState = false; // 关闭无敌状态
    }
    #endregion
    #endregion

    #region SFX region
    private void SkillOnePreparingSound()
    {
        boss.PlaySFX(boss.skillOnePreparingSound, boss.skillOnePreparingSoundPitch);
    }

    private void SkillOneWaitSound()
    {
        boss.PlaySFX(boss.skillOneWaitSound, boss.skillOneWaitSoundPitch);
    }

    private void SkillOneReleaseSound()
    {
        boss.PlaySFX(boss.skillOneReleaseSound, boss.skillOneReleaseSoundPitch);
    }

    private void SkillTwoSound()
    {
        // Unlike the other sound hooks, this one plays through AudioManager at the boss's
        // transform, and the null-conditional skips it when no AudioManager instance exists.
        AudioManager.instance?.PlaySFX(boss.skillTwoSound, boss.transform, boss.skillTwoSoundPitch);
    }
    #endregion
}
