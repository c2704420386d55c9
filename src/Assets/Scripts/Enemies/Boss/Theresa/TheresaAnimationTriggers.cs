/*
 * Carries out Theresa's animation events. It claims a free slot to spawn a shade, casts her magic
 * and enters the second phase. It also summons a Civilization object between her and tressis and
 * stores its reference on the boss.
 */
using UnityEngine;

public class TheresaAnimationTriggers : EnemeyAnimationTriggers
{
    Theresa boss => GetComponentInParent<Theresa>();
    protected override void AnimationTrigger()
    {
        base.AnimationTrigger();
    }

    private void SkillOneTrigger()
    {
        int index = -1;
        // Takes the first unused slot: with flags [true, false, false], the shade spawns at slot
        // 1, which is then marked used and passed to the shade.
        for (int i = 0; i < boss.shadeGenerateTansformUsed.Length; i++)
        {
            if (!boss.shadeGenerateTansformUsed[i])
            {
                index = i;
                break;
            }
        }
        // When every slot is taken, nothing spawns and no sound plays.
        if (index < 0) return;
        boss.shadeGenerateTansformUsed[index] = true;

        Instantiate(boss.shadePrefab, boss.shadeGenerateTrasform[index].position, Quaternion.identity).GetComponent<Shade>().
            SetupShade(boss.tressis.enemyStats, boss.inheritRate, boss.tressis, boss, index);
        AudioManager.instance?.PlaySFX(boss.skillOneSound, boss.transform, boss.skillOneSoundPitch);
    }

    private void SkillTwoTrigger()
    {
        Instantiate(boss.theresaMagicPrefab, boss.attackCheck.position, Quaternion.identity).GetComponent<TheresaMagic_Controller>().SetupTheresaMagic(boss);

    }

    private void SkillTwoSound()
    {
        AudioManager.instance?.PlaySFX(boss.skillTwoSound, boss.transform, boss.skillTwoSoundPitch);
    }

    private void EnterSecondPhase()
    {
        boss.EnterSecondPhase();
        boss.enemyStats.FreeOfAllAilments(false);
        boss.enemyStats.invincibleState = false;
    }

    private void CallTheSurvivalOfCivilization()
    {
        // x is the midpoint of Theresa and tressis, and y rises by half their horizontal gap:
        // Theresa at (0, -1) and tressis at x 4 give (2, 1).
        float xPos = (boss.transform.position.x + boss.tressis.transform.position.x) / 2;
        float yPos = boss.transform.position.y + Mathf.Abs(xPos - boss.transform.position.x);
        // y has a floor of -0.125: Theresa at (0, -3) with tressis at x 2 would give -2, so y
        // becomes -0.125.
        yPos = yPos < -.125f ? -.125f : yPos;
        GameObject civilizationObj = Instantiate(boss.civilizationPrefab, new Vector3(xPos, yPos), Quaternion.identity);

        boss.civilization = civilizationObj.GetComponent<Civilization>();
        boss.civilization.SetupCivilization(boss.tressis, boss);


    }
}
