/*
 * Manages a stock of crystals shown as UI images, refilled on a cooldown and fired one at a time
 * once an enemy is in range. currentIndex marks the top filled slot, with -1 meaning empty.
 * GenerateCrystal raises it and shows the next image; UseCrystal hides that image, spawns the
 * matching prefab there and lowers it. Skill-tree slots build up crystalType and maxOfCrystals:
 * CrystalOre is the base tier that grants stat modifiers, and PureCrystal, AncientCrystal and each
 * element unlock add one slot. Lock handlers undo their unlock and stash the cooldown in
 * coolDownTimerTemp, so a later unlock can restore it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill_Crystal : Skill
{
    public CryStalType crystalType;
    public ElementsType elementsType;

    [Header("Skill Tree Buttons")]
    public SkillTreeSlot_UI unlockButtonOfFrozen;
    public SkillTreeSlot_UI unlockButtonOfThundered;
    public SkillTreeSlot_UI unlockButtonOfFired;
    public SkillTreeSlot_UI unlockButtonOfCrystalOre;
    public SkillTreeSlot_UI unlockButtonOfPureCrystal;
    public SkillTreeSlot_UI unlockButtonOfAncientCrystal;

    [Header("Crystal info")]
    public List<GameObject> crystals;
    /// <summary>
    /// Parallel to crystals, where true marks a filled slot.
    /// </summary>
    public List<bool> crystalsStack;
    public List<GameObject> crystalsPrefab;
    public bool generatingCrystal;
    /// <summary>
    /// Index of the top filled slot; -1 means nothing is stored.
    /// </summary>
    public int currentIndex;
    public int maxOfCrystals;
    public float trackingSpeed;

    [Header("Enemy detect info")]
    public List<Enemy> targets;
    public Transform enemyCheck;
    public float enemyCheckRadius;

    [Header("Crystal damage info")]
    public float crystalBaseRate;
    public List<float> crystalRate;

    [Header("Crystal kind info")]
    public Color currentColor;
    public Color frozenColor;
    public Color thunderedColor;
    public Color firedColor;


    public override bool SkillReady()
    {
        if (crystalType == CryStalType.None)
        {
            return false;
        }

        CheckEnemy();
        // Ready only when a crystal tier is unlocked, an enemy lies within enemyCheckRadius, and
        // at least one crystal is stored.
        if (targets.Count <= 0 || currentIndex < 0)
        {
            return false;
        }

        return true;
    }

    private void CheckEnemy()
    {
        // Holds at most one target: the closest enemy that FindClosestEnemy returns, or none.
        targets.Clear();

        Enemy enemy = FindClosestEnemy(enemyCheck, enemyCheckRadius);
        if (enemy != null)
        {
            targets.Add(enemy);
        }
    }

    protected override void Start()
    {
        base.Start();

        InitCrystalSkill();

        // Hides every image above currentIndex. With 3 images and currentIndex 0, the amount is 1,
        // so images 2 and 1 are hidden and only 0 stays.
        InitCrystalAmount(currentIndex + 1);
    }

    protected override void Update()
    {
        // Player-side visuals are refreshed whenever the player's recorded type or element differs
        // from this skill's.
        if (crystalType != player.crystalType)
        {
            player.CrystalExistControl();
        }
        if (elementsType != player.currentCrystalElementType)
        {
            player.CrystalColorChange();
        }

        // Generation runs only while the stock is below the cap. Each time the cooldown reaches
        // zero, base.UseSkill is called and one crystal is added; otherwise the timer counts down.
        CheckCanGenerateCrystals();

        if (generatingCrystal)
        {
            if (coolDownTimer <= 0)
            {
                InGame_UI.instance.CrystalCooldownFinished();
                base.UseSkill();
                GenerateCrystal();
            }
            else
            {
                coolDownTimer -= Time.deltaTime;
            }
        }
    }

    public void InitCrystalAmount(int currentCrystalAmount)
    {
        int indexToHide = crystals.Count - 1;

        for (int i = 0; i < crystals.Count - currentCrystalAmount; i++)
        {
            crystals[indexToHide--].gameObject.SetActive(false);
        }

        player.CrystalColorChange();
    }

    public override void UseSkill()
    {
        // Replaces the base use: it raises onSkillUse and fires a crystal without calling
        // base.UseSkill, which runs only when Update adds a crystal.
        if (onSkillUse != null)
        {
            onSkillUse();
        }

        UseCrystal();
    }

    private void UseCrystal()
    {
        // Needs currentIndex >= 0, which SkillReady checks. The prefab at the same index spawns at
        // the hidden image's position, so slot order decides which crystal kind is fired.
        GameObject uiCrystalImage = crystals[currentIndex];
        uiCrystalImage.gameObject.SetActive(false);

        GameObject usedCrystal = Instantiate(crystalsPrefab[currentIndex], uiCrystalImage.transform.position, transform.rotation);
        crystalsStack[currentIndex] = false;
        currentIndex--;

        usedCrystal.GetComponent<CryStal_Skill_Controller>().SetupCrystal(trackingSpeed, currentColor);
    }


    private void GenerateCrystal()
    {
        // If the raised index reaches maxOfCrystals, no slot is filled and generation stops;
        // CheckCanGenerateCrystals normally stops it one step earlier.
        currentIndex++;

        if (currentIndex >= maxOfCrystals)
        {
            generatingCrystal = false;
            return;
        }
        crystalsStack[currentIndex] = true;
        crystals[currentIndex].gameObject.SetActive(true);
    }

    private void CheckCanGenerateCrystals()
    {
        // With maxOfCrystals 3, currentIndex can climb from -1 to 2, and generation turns off at
        // 2.
        if (currentIndex < maxOfCrystals - 1)
        {
            generatingCrystal = true;
        }
        else
        {
            generatingCrystal = false;
        }
    }


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Shows the enemy search radius in the editor.
        Gizmos.DrawWireSphere(enemyCheck.position, enemyCheckRadius);
    }


    private void InitCrystalSkill()
    {
        // Starts from nothing and replays each saved unlock, so maxOfCrystals and the stat
        // modifiers are rebuilt from the slot states.
        crystalType = CryStalType.None;
        elementsType = ElementsType.None;
        maxOfCrystals = 0;

        if (unlockButtonOfCrystalOre.unlocked)
        {
            UnlockCrystalOre();
        }
        else
        {
            // Without the base CrystalOre unlock, no higher tier or element is applied.
            return;
        }

        if (unlockButtonOfPureCrystal.unlocked)
        {
            UnlockPureCrystal();
        }
        // Both higher tiers may apply in turn; AncientCrystal wins the type, and each one adds a
        // slot.
        if (unlockButtonOfAncientCrystal.unlocked)
        {
            UnlockAncientCrystal();
        }


        // At start only one element is applied, checked in the order Frozen, Thundered, Fired.
        if (unlockButtonOfFrozen.unlocked)
        {
            UnlockFrozen();
        }
        else if (unlockButtonOfThundered.unlocked)
        {
            UnlockThundered();
        }
        else if (unlockButtonOfFired.unlocked)
        {
            UnlockFired();
        }
    }

    private void OnEnable()
    {
        unlockButtonOfFrozen.onClickWhenLocked += UnlockFrozen;
        unlockButtonOfFrozen.onClickWhenUnlocked += LockFrozen;

        unlockButtonOfThundered.onClickWhenLocked += UnlockThundered;
        unlockButtonOfThundered.onClickWhenUnlocked += LockThundered;

        unlockButtonOfFired.onClickWhenLocked += UnlockFired;
        unlockButtonOfFired.onClickWhenUnlocked += LockFired;


        unlockButtonOfCrystalOre.onClickWhenLocked += UnlockCrystalOre;
        unlockButtonOfCrystalOre.onClickWhenUnlocked += LockCrystalOre;

        unlockButtonOfPureCrystal.onClickWhenLocked += UnlockPureCrystal;
        unlockButtonOfPureCrystal.onClickWhenUnlocked += LockPureCrystal;

        unlockButtonOfAncientCrystal.onClickWhenLocked += UnlockAncientCrystal;
        unlockButtonOfAncientCrystal.onClickWhenUnlocked += LockAncientCrystal;
    }

    private void OnDisable()
    {
        unlockButtonOfFrozen.onClickWhenLocked -= UnlockFrozen;
        unlockButtonOfFrozen.onClickWhenUnlocked -= LockFrozen;

        unlockButtonOfThundered.onClickWhenLocked -= UnlockThundered;
        unlockButtonOfThundered.onClickWhenUnlocked -= LockThundered;

        unlockButtonOfFired.onClickWhenLocked -= UnlockFired;
        unlockButtonOfFired.onClickWhenUnlocked -= LockFired;


        unlockButtonOfCrystalOre.onClickWhenLocked -= UnlockCrystalOre;
        unlockButtonOfCrystalOre.onClickWhenUnlocked -= LockCrystalOre;

        unlockButtonOfPureCrystal.onClickWhenLocked -= UnlockPureCrystal;
        unlockButtonOfPureCrystal.onClickWhenUnlocked -= LockPureCrystal;

        unlockButtonOfAncientCrystal.onClickWhenLocked -= UnlockAncientCrystal;
        unlockButtonOfAncientCrystal.onClickWhenUnlocked -= LockAncientCrystal;
    }


    private void UnlockFrozen()
    {
        elementsType = ElementsType.Frozen;
        maxOfCrystals += 1;
        // A zero stash means no lock has saved a cooldown yet, so the current timer is kept.
        if (coolDownTimerTemp != 0)
        {
            coolDownTimer = coolDownTimerTemp;
        }
    }

    private void UnlockThundered()
    {
        elementsType = ElementsType.Thundered;
        maxOfCrystals += 1;
        if (coolDownTimerTemp != 0)
        {
            coolDownTimer = coolDownTimerTemp;
        }
    }

    private void UnlockFired()
    {
        elementsType = ElementsType.Fired;
        maxOfCrystals += 1;
        if (coolDownTimerTemp != 0)
        {
            coolDownTimer = coolDownTimerTemp;
        }
    }

    private void UnlockCrystalOre()
    {
        crystalType = CryStalType.CrystalOre;

        // These are fixed amounts that LockCrystalOre removes exactly, so both places must use the
        // same values.
        player.playerStats.defense.AddModifier(521);
        player.playerStats.magicResistance.AddModifier(35);
        player.playerStats.physicalDamageReduction.AddModifier(15);
        player.playerStats.magicalDamageReduction.AddModifier(15);
    }

    private void UnlockPureCrystal()
    {
        crystalType = CryStalType.PureCrystal;
        maxOfCrystals += 1;

        // LockPureCrystal removes this same amount.
        player.playerStats.magicDamageIncrease.AddModifier(25);

        if (coolDownTimerTemp != 0)
        {
            coolDownTimer = coolDownTimerTemp;
        }
    }

    private void UnlockAncientCrystal()
    {
        crystalType = CryStalType.AncientCrystal;
        maxOfCrystals += 1;

        // LockAncientCrystal removes this same amount.
        player.playerStats.elementalMastery.AddModifier(500);

        if (coolDownTimerTemp != 0)
        {
            coolDownTimer = coolDownTimerTemp;
        }
    }

    private void LockFrozen()
    {
        elementsType = ElementsType.None;
        maxOfCrystals -= 1;
        // Locking any element empties every slot, resets the stock to -1 and shows an empty count
        // in the UI, then stashes the remaining cooldown for the next unlock.
        for (int i = 0; i < crystalsStack.Count; i++)
        {
            crystalsStack[i] = false;
            crystals[i].gameObject.SetActive(false);
        }
        currentIndex = -1;

        InGame_UI.instance.SetCrystalCurrentStorage(0);
        coolDownTimerTemp = coolDownTimer;
    }

    private void LockThundered()
    {
        elementsType = ElementsType.None;
        maxOfCrystals -= 1;
        for (int i = 0; i < crystalsStack.Count; i++)
        {
            crystalsStack[i] = false;
            crystals[i].gameObject.SetActive(false);
        }
        currentIndex = -1;

        InGame_UI.instance.SetCrystalCurrentStorage(0);
        coolDownTimerTemp = coolDownTimer;
    }

    private void LockFired()
    {
        elementsType = ElementsType.None;
        maxOfCrystals -= 1;
        for (int i = 0; i < crystalsStack.Count; i++)
        {
            crystalsStack[i] = false;
            crystals[i].gameObject.SetActive(false);
        }
        currentIndex = -1;

        InGame_UI.instance.SetCrystalCurrentStorage(0);
        coolDownTimerTemp = coolDownTimer;
    }

    private void LockCrystalOre()
    {
        crystalType = CryStalType.None;

        player.playerStats.defense.RemoveModifier(521);
        player.playerStats.magicResistance.RemoveModifier(35);
        player.playerStats.physicalDamageReduction.RemoveModifier(15);
        player.playerStats.magicalDamageReduction.RemoveModifier(15);
    }

    private void LockPureCrystal()
    {
        // Drops back one tier rather than to None, because CrystalOre stays unlocked.
        crystalType = CryStalType.CrystalOre;
        maxOfCrystals -= 1;

        player.playerStats.magicDamageIncrease.RemoveModifier(25);

        coolDownTimerTemp = coolDownTimer;

        // If the top slot is index 1, it is cleared and the stock falls to one crystal; a top at
        // index 2 is left as it is.
        if (currentIndex == 1)
        {
            crystalsStack[1] = false;
            crystals[1].gameObject.SetActive(false);
            currentIndex = 0;
        }
    }

    private void LockAncientCrystal()
    {
        // Drops back to PureCrystal, and if the top slot is index 2, clears it so the stock stays
        // within the smaller cap.
        crystalType = CryStalType.PureCrystal;
        maxOfCrystals -= 1;

        player.playerStats.elementalMastery.RemoveModifier(500);

        coolDownTimerTemp = coolDownTimer;

        if (currentIndex == 2)
        {
            crystalsStack[2] = false;
            crystals[2].gameObject.SetActive(false);
            currentIndex = 1;
        }
    }
}
