/*
 * Blackhole skill whose availability follows one skill-tree slot. blackholeType is None while the
 * slot is locked, and SkillReady then returns false whatever the cooldown. Using the skill starts
 * the cooldown and fires onSkillUse. It then spawns the blackhole prefab and hands the new
 * controller to the player before configuring it with the serialized size, speed and clone-attack
 * settings.
 */
using UnityEngine;

public class Skill_Blackhole : Skill
{
    public BlackholeType blackholeType;

    [Header("Skill Tree Buttons")]
    public SkillTreeSlot_UI unlockButtonOfBlackhole;

    public Blackhole_Skill_Controller blackholeController;
    [SerializeField] private GameObject blackholePrefab;
    [Header("Blackhole generate info")]
    [SerializeField] private float maxSize;
    [SerializeField] private float shrinkSpeed;
    [SerializeField] private float growSpeed;
    [Space]
    [SerializeField] private int amountOfAttacks;
    [SerializeField] private float cloneAttackCoolDown;
    [SerializeField] private float cloneMoveRate;

    [Header("Blackhole damage info")]
    public float blackholeDamageBaseRate;

    [Header("Inherit info")]
    public float inheritPercentage;


    public override bool SkillReady()
    {
        if (blackholeType == BlackholeType.None)
        {
            return false;
        }

        return base.SkillReady();
    }

    public override void UseSkill()
    {
        base.UseSkill();
        if (onSkillUse != null)
        {
            onSkillUse();
        }

        // Spawned at the player's attackCheck position with this skill object's rotation. The
        // controller is kept both here and on the player.
        GameObject newBlackHole = Instantiate(blackholePrefab, player.attackCheck.position, transform.rotation);
        blackholeController = newBlackHole.GetComponent<Blackhole_Skill_Controller>();
        player.blackholeController = blackholeController;

        blackholeController.SetupBlackhole(
            maxSize,
            growSpeed,
            shrinkSpeed,
            amountOfAttacks,
            cloneAttackCoolDown,
            cloneMoveRate);
    }

    protected override void Start()
    {
        base.Start();
        InitBlackholeSkill();
    }

    protected override void Update()
    {
        base.Update();
    }


    private void InitBlackholeSkill()
    {
        // Reset to None first, so a locked slot leaves the skill unusable.
        blackholeType = BlackholeType.None;

        if (unlockButtonOfBlackhole.unlocked)
        {
            UnlockBlackhole();
        }
        else
        {
            return;
        }
    }

    private void OnEnable()
    {
        // Clicking a locked slot unlocks the skill, and clicking an unlocked one locks it. These
        // are removed in OnDisable, so a disabled skill ignores the slot.
        unlockButtonOfBlackhole.onClickWhenLocked += UnlockBlackhole;
        unlockButtonOfBlackhole.onClickWhenUnlocked += LockBlackhole;
    }

    private void OnDisable()
    {
        unlockButtonOfBlackhole.onClickWhenLocked -= UnlockBlackhole;
        unlockButtonOfBlackhole.onClickWhenUnlocked -= LockBlackhole;
    }

    private void UnlockBlackhole()
    {
        blackholeType = BlackholeType.Blackhole;
        // Restores the cooldown that remained when the skill was last locked. For example, if it
        // was locked with coolDownTimer at 3, unlocking sets it back to 3, even though Update kept
        // counting down meanwhile. A stored value of exactly 0 leaves the timer unchanged.
        if (coolDownTimerTemp != 0)
        {
            coolDownTimer = coolDownTimerTemp;
        }
    }

    private void LockBlackhole()
    {
        blackholeType = BlackholeType.None;
        // Keeps the remaining cooldown for UnlockBlackhole to restore.
        coolDownTimerTemp = coolDownTimer;
    }
}
