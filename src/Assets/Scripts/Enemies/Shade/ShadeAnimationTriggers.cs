/*
 * Shade strikes reuse the base melee strike. The regular attack adds a hit effect on the player,
 * and the skill spawns a sword before striking.
 */
using UnityEngine;

public class ShadeAnimationTriggers : EnemeyAnimationTriggers
{
    Shade elite => GetComponentInParent<Shade>();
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
        // The white effect spawns at the player's center and is parented to the player whether or
        // not the strike landed.
        GameObject tressisHitPrefab = Instantiate(elite.tressisHit, elite.player.playerCenterTransform.position, Quaternion.identity);
        tressisHitPrefab.transform.parent = elite.player.transform;
        tressisHitPrefab.GetComponent<Hit_Controller>().SetupHit(Color.white);
    }

    private void SkillOneTrigger()
    {
        Instantiate(elite.swordPrefab, elite.attackCheck.position, Quaternion.identity).
           GetComponent<TressisSword_Controllers>().SetupSword(elite);
        // This calls the base strike directly, so the skill strike deals normal damage without
        // this class's extra hit effect.
        base.AttackTrigger();
    }

    private void SkillOnePreparingSound()
    {
        AudioManager.instance?.PlaySFX(elite.skillOnePreparingSound, elite.transform, elite.skillOnePreparingSoundPitch);
    }

    private void SkillOneWaitSound()
    {
        elite.PlaySFX(elite.skillOneWaitSound, elite.skillOneWaitSoundPitch);
    }

    private void SkillOneReleaseSound()
    {
        AudioManager.instance?.PlaySFX(elite.skillOneReleaseSound, elite.transform, elite.skillOneReleaseSoundPitch);
    }
}
