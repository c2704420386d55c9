/*
 * Tracks the parry tier unlocked in the skill tree and applies that tier's rewards each time
 * UseSkill runs. InitParrySkill, called from Start, reads the three slot flags in order. OnEnable
 * and OnDisable wire slot clicks to Unlock and Lock methods that move the tier up or down one
 * step. The Durable and Royal buffs are coroutines started through playerStats. Their handles are
 * kept so a later parry or a lock can stop a running buff with the same value and stat it was
 * started with.
 */
using UnityEngine;

// Control the various circumstances of CriticalState
public class Skill_Parry : Skill
{
    // Records current ParryType
    public ParryType parryType;
    
    [Header("Skill Tree Buttons")]
    public SkillTreeSlot_UI unlockButtonOfWooden;
    public SkillTreeSlot_UI unlockButtonOfDurable;
    public SkillTreeSlot_UI unlockButtonOfRoyal;
    
    // 开始执行coroutine
    public Coroutine durableBuffCoroutine;
    public Coroutine royalBuffCoroutine;

    // MonoBehaviour
    //--------------------------------------------------------
    protected override void Start()
    {
        base.Start();
        InitParrySkill();
    }

    protected override void Update()
    {
        base.Update();
    }
    //--------------------------------------------------------

    public override void UseSkill()
    {
        // Sets the timer to a third of the full cooldown, so a coolDown of 6 leaves 2 seconds.
        coolDownTimer = coolDown/3;
        
        // Stronger Parry Skill Tree - parrying features
        if (parryType >= ParryType.Durable){
            // The >= test relies on the enum listing tiers in ascending order, so Royal also gets
            // this damage buff. Any buff still tracked from an earlier use is stopped first, with
            // the same 0.5 and damage stat, before a new 5-second one replaces the handle.
            if (durableBuffCoroutine != null) {
                player.playerStats.StopMultiplyBuffCoroutine(
                    durableBuffCoroutine,
                    0.5f,
                    player.playerStats.damage);
            }

            durableBuffCoroutine = player.playerStats.IncreaseStatByMultiplier(
                0.5f, 
                5f,
                player.playerStats.damage);
        }

        // Much Stronger Parry Skill Tree - parrying features
        if (parryType >= ParryType.Royal){
            // Heals a tenth of max health, rounded up: 95 max health gives 9.5, which becomes 10.
            int increaseHealth = (int)System.Math.Ceiling(player.playerStats.maxHealth.GetValue()*0.1f);
            player.playerStats.IncreaseHealthBy(increaseHealth);

            if (royalBuffCoroutine != null) {
                player.playerStats.StopModifyBuffCoroutine(
                    royalBuffCoroutine,
                    1000,
                    player.playerStats.defense);
            }

            royalBuffCoroutine = player.playerStats.IncreaseStatByModifier(
                1000, 
                8f,
                player.playerStats.defense);
        }
    }

    /// <summary>
    /// Calls the base UseSkill rather than this override, so it grants no parry buff, then raises
    /// onSkillUse.
    /// </summary>
    public void ResetCoolDown()
    {
        // 外人可以通过重置冷却事件的方式重置冷却
        base.UseSkill();

        if (onSkillUse != null){
            onSkillUse.Invoke();
        }
    }

    /// <summary>
    /// The early returns make each tier depend on the one before it. If Wooden is locked, the later
    /// slots are never read and parryType stays None.
    /// </summary>
    private void InitParrySkill()
    {
        parryType = ParryType.None;

        if (unlockButtonOfWooden.unlocked){
            UnlockWooden();
        } else {
            return;
        }

        if (unlockButtonOfDurable.unlocked){
            UnlockDurable();
        } else {
            return;
        }

        if (unlockButtonOfRoyal.unlocked){
            UnlockRoyal();
        } else {
            return;
        }
    }

    private void OnEnable() {
        unlockButtonOfWooden.onClickWhenLocked += UnlockWooden;
        unlockButtonOfWooden.onClickWhenUnlocked += LockWooden;

        unlockButtonOfDurable.onClickWhenLocked += UnlockDurable;
        unlockButtonOfDurable.onClickWhenUnlocked += LockDurable;

        unlockButtonOfRoyal.onClickWhenLocked += UnlockRoyal;
        unlockButtonOfRoyal.onClickWhenUnlocked += LockRoyal;
    }

    private void OnDisable() {
        unlockButtonOfWooden.onClickWhenLocked -= UnlockWooden;
        unlockButtonOfWooden.onClickWhenUnlocked -= LockWooden;

        unlockButtonOfDurable.onClickWhenLocked -= UnlockDurable;
        unlockButtonOfDurable.onClickWhenUnlocked -= LockDurable;

        unlockButtonOfRoyal.onClickWhenLocked -= UnlockRoyal;
        unlockButtonOfRoyal.onClickWhenUnlocked -= LockRoyal;
    }

    //--------------- 

    private void UnlockWooden() {
        parryType = ParryType.Wooden;
        
        coolDownTimer = coolDown;
    }

    private void UnlockDurable() {
        parryType = ParryType.Durable;
        
        coolDownTimer = coolDown;
    }

    private void UnlockRoyal() {
        parryType = ParryType.Royal;
        
        coolDownTimer = coolDown;
    }

    private void LockWooden() {
        parryType = ParryType.None;
    }

    /// <summary>
    /// Drops one tier and stops any damage buff still tracked, using the arguments UseSkill started
    /// it with.
    /// </summary>
    private void LockDurable() {
        parryType = ParryType.Wooden;

        if (durableBuffCoroutine != null) {
            player.playerStats.StopMultiplyBuffCoroutine(
                durableBuffCoroutine,
                0.5f,
                player.playerStats.damage);
        }
    }

    private void LockRoyal() {
        parryType = ParryType.Durable;

        if (royalBuffCoroutine != null) {
            player.playerStats.StopModifyBuffCoroutine(
                royalBuffCoroutine,
                1000,
                player.playerStats.defense);
        }
    }


}
