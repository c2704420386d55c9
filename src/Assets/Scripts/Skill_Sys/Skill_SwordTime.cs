/*
 * Turns enemies in range into tracked past-state objects and manages the skill tree option that
 * boosts them. EverthingIntoPast first removes the past states from the previous call, then scans
 * a circle around affectRangeCheck and asks each living Enemy to create a new one. Any non-null
 * result is kept in pastStates. One slot toggles swordTimeBoosted, which is passed to
 * CreatePastState. Locking that slot also stops the sword buff on enemies tied to current past
 * states.
 */
using UnityEngine;
using System.Collections.Generic;

// Control the various circumstances of SwordState - SwordTime
public class Skill_SwordTime : Skill
{
    [SerializeField] private List<GameObject> pastStates = new List<GameObject>();

    [Header("Sword Time info")]
    [SerializeField] private bool swordTimeBoosted; // 刷新时候奖励弹剑

    [Header("Affect range")]
    [SerializeField] private Transform affectRangeCheck;
    [SerializeField] private float affectRangeRadius;
    [SerializeField] private float pastStateDuration;
    [SerializeField] private Collider2D[] colliders;

    [Header("Skill Tree Buttons")]
    public SkillTreeSlot_UI unlockButtonOfFragile;
    
    protected override void Start() {
        InitSwordTime();
    }

    public void EverthingIntoPast()
    {
        // Each old past state gets StartPastStateDisappear and is destroyed in the same call. The
        // list is then cleared so no destroyed object stays in it.
        if (pastStates.Count != 0){
            foreach (GameObject pastState in pastStates){
                SwordTime_Skill_Controller pastStateController = pastState.GetComponent<SwordTime_Skill_Controller>();
                pastStateController.StartPastStateDisappear();
                Destroy(pastStateController.gameObject);
            }
            pastStates.Clear();
        }

        // The collider array is replaced on every call.
        colliders = Physics2D.OverlapCircleAll(affectRangeCheck.position, affectRangeRadius);

        foreach (Collider2D hit in colliders){
            Enemy enemy = hit.GetComponent<Enemy>();
            
            // Dead enemies and hits without an Enemy component are skipped. A null past state is
            // not stored.
            if (enemy != null && !enemy.enemyStats.isDead){
                GameObject pastState = enemy.CreatePastState(swordTimeBoosted, enemy.facingRight, enemy, pastStateDuration);
                if (pastState != null)
                    pastStates.Add(pastState);
            }
        }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(affectRangeCheck.position, affectRangeRadius);
    }

    private void InitSwordTime() {
        swordTimeBoosted = false;

        if (unlockButtonOfFragile.unlocked){
            UnlockFragile();
        }
    }

    private void OnEnable() {
        unlockButtonOfFragile.onClickWhenLocked += UnlockFragile;
        unlockButtonOfFragile.onClickWhenUnlocked += LockFragile;
    }

    private void OnDisable() {
        unlockButtonOfFragile.onClickWhenLocked -= UnlockFragile;
        unlockButtonOfFragile.onClickWhenUnlocked -= LockFragile;
    }

    private void UnlockFragile() {
        swordTimeBoosted = true;
    }

    private void LockFragile() {
        swordTimeBoosted = false;

        foreach (GameObject pastState in pastStates){
            SwordTime_Skill_Controller pastStateController = pastState.GetComponent<SwordTime_Skill_Controller>();

            // Entries with no enemy reference are skipped.
            if (pastStateController.enemy == null){
                continue;
            }

            // Reset Stat
            if (pastStateController.enemy.swordBuffCoroutine != null) {
                // Stops the enemy's sword buff on fragility, passing SwordFlyBuff cast to int as
                // the value.
                pastStateController.enemy.enemyStats.StopModifyBuffCoroutine(
                    pastStateController.enemy.swordBuffCoroutine,
                    (int)StatsModifierType.SwordFlyBuff,
                    pastStateController.enemy.enemyStats.fragility);
            }
        }
    }
}
