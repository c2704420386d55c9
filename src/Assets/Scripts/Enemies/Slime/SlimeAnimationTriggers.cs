/*
 * Forwards the standard events to the base handlers and also splits a slime into smaller ones when
 * its split event fires.
 */
using UnityEngine;

public class SlimeAnimationTriggers : EnemeyAnimationTriggers
{
    Slime slime => GetComponentInParent<Slime>();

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
    }

    protected override void CloseCounterAttackWindow()
    {
        base.CloseCounterAttackWindow();
    }

    protected override void OpenCounterAttackWindow()
    {
        base.OpenCounterAttackWindow();
    }

    private void GenerateSlime()
    {
        // A large slime spawns mediumGenerateAmount medium slimes, and a medium slime spawns
        // smallGenerateAmount small ones. Each child inherits the level and gets a start velocity
        // from its spawn index. Each child is also linked both ways with its parent through
        // children and parent.
        if(slime.slimeSize == SlimeSize.Large)
        {
            for (int i = 0; i < slime.mediumGenerateAmount; i++)
            {
             Slime mediumSlime =   Instantiate(slime.mediumSlimePrefab, slime.generatingTransform.position, Quaternion.identity).
                    GetComponent<Slime>();
                mediumSlime.enemyStats.level = slime.enemyStats.level;
                mediumSlime.InitialMediumVelocity(i);
                slime.children.Add(mediumSlime);
                mediumSlime.parent = slime;
            }
        }else if (slime.slimeSize == SlimeSize.Medium)
        {
            for (int i = 0; i < slime.smallGenerateAmount; i++)
            {
               Slime smallSlime = Instantiate(slime.smallSlimePrefab, slime.generatingTransform.position, Quaternion.identity).
                    GetComponent<Slime>();
                smallSlime.enemyStats.level = slime.enemyStats.level;
                smallSlime.InitialSmallVelocity(i);
                slime.children.Add(smallSlime);
                smallSlime.parent = slime;
            }
        }
        // This is set for every size, so a small slime is marked split even though it spawns
        // nothing.
        slime.isSplited = true;
    }


}
