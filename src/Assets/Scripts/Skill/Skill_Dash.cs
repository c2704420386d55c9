/*
 * Dash skill with three variants, Regular, SwordTime and Clone, each unlocked through its own
 * skill-tree slot and selected by dashType. Each use starts the cooldown, fires onSkillUse and
 * opens a short window in which dashFastAttack is true. It also applies the player's amulet effect
 * and, for the variants, triggers SkillManager's swordTime or clone skill. Update closes the
 * window after lastingWindow seconds. Locking either variant falls back to Regular, while locking
 * Regular sets dashType to None.
 */
using UnityEngine;

public class Skill_Dash : Skill
{
    public DashType dashType;

    [Header("Skill Tree Buttons")]
    public SkillTreeSlot_UI unlockButtonOfRegular;
    public SkillTreeSlot_UI unlockButtonOfSwordTime;
    public SkillTreeSlot_UI unlockButtonOfClone;

    [Header("Dash attack info")]
    public bool dashFastAttack;
    public float dashFastAttackRate;
    public float lastTimeDash;
    /// <summary>
    /// Length in seconds of the dashFastAttack window, measured from lastTimeDash.
    /// </summary>
    public float lastingWindow;

    protected override void Start()
    {
        base.Start();

        InitDashSkill();
    }

    public override void UseSkill()
    {
        base.UseSkill();
        if (onSkillUse != null)
        {
            onSkillUse();
        }

        dashFastAttack = true;
        lastTimeDash = Time.time;

        if (dashType == DashType.SwordTime)
        {
            skill.swordTime.EverthingIntoPast();
        }
        // A clone is created only when the player is grounded. Because dashType holds one variant,
        // a SwordTime dash never creates a clone.
        if (dashType == DashType.Clone && player.isGroundedDetected())
        {
            skill.clone.CreateClone(PlayerManager.instance.player.transform, CloneOriginal.PlayerDash);
        }

        player.PlayerAmuletEffect("Both");
    }

    protected override void Update()
    {
        base.Update();

        // For example, a dash at Time.time 10 with lastingWindow 0.5 keeps dashFastAttack true
        // until Time.time passes 10.5.
        if (dashFastAttack && Time.time > lastTimeDash + lastingWindow)
        {
            dashFastAttack = false;
        }
    }

    private void OnEnable()
    {
        unlockButtonOfRegular.onClickWhenLocked += UnlockRegular;
        unlockButtonOfRegular.onClickWhenUnlocked += LockRegular;


        unlockButtonOfSwordTime.onClickWhenLocked += UnlockSwordTime;
        unlockButtonOfSwordTime.onClickWhenUnlocked += LockSwordTime;

        unlockButtonOfClone.onClickWhenLocked += UnlockClone;
        unlockButtonOfClone.onClickWhenUnlocked += LockClone;
    }

    private void OnDisable()
    {
        unlockButtonOfRegular.onClickWhenLocked -= UnlockRegular;
        unlockButtonOfRegular.onClickWhenUnlocked -= LockRegular;


        unlockButtonOfSwordTime.onClickWhenLocked -= UnlockSwordTime;
        unlockButtonOfSwordTime.onClickWhenUnlocked -= LockSwordTime;

        unlockButtonOfClone.onClickWhenLocked -= UnlockClone;
        unlockButtonOfClone.onClickWhenUnlocked -= LockClone;
    }

    private void InitDashSkill()
    {
        dashType = DashType.None;

        // Regular is a prerequisite. If its slot is locked, the method returns with dashType at
        // None and the variant slots are not checked.
        if (unlockButtonOfRegular.unlocked)
        {
            UnlockRegular();
        }
        else
        {
            return;
        }

        // SwordTime wins when both variant slots are unlocked, because the clone slot is only
        // checked in the else branch.
        if (unlockButtonOfSwordTime.unlocked)
        {
            UnlockSwordTime();
        }
        else if (unlockButtonOfClone.unlocked)
        {
            UnlockClone();
        }
    }

    private void UnlockRegular()
    {
        dashType = DashType.Regular;
        // Restores the cooldown left when Regular was last locked. A stored 0 leaves the timer
        // untouched.
        if (coolDownTimerTemp != 0)
        {
            coolDownTimer = coolDownTimerTemp;
        }
        // Every unlock method passes 0 to the in-game UI's SetDashCurrentStorage.
        InGame_UI.instance.SetDashCurrentStorage(0);
    }

    private void UnlockSwordTime()
    {
        dashType = DashType.SwordTime;
        InGame_UI.instance.SetDashCurrentStorage(0);
    }

    private void UnlockClone()
    {
        dashType = DashType.Clone;
        InGame_UI.instance.SetDashCurrentStorage(0);
    }

    private void LockRegular()
    {
        dashType = DashType.None;
        // Keeps the remaining cooldown for UnlockRegular. The variant lock methods below do not
        // store it.
        coolDownTimerTemp = coolDownTimer;
    }

    private void LockSwordTime()
    {
        dashType = DashType.Regular;
    }

    private void LockClone()
    {
        dashType = DashType.Regular;
    }
}
