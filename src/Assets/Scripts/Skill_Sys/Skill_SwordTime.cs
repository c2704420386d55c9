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
        if (pastStates.Count != 0){
            foreach (GameObject ps in pastStates){
                SwordTime_Skill_Controller ps_c = ps.GetComponent<SwordTime_Skill_Controller>();
                ps_c.StartPastStateDisappear();
                Destroy(ps_c.gameObject);
            }
            pastStates.Clear();
        }

        colliders = Physics2D.OverlapCircleAll(affectRangeCheck.position, affectRangeRadius);

        foreach (Collider2D hit in colliders){
            Enemy e = hit.GetComponent<Enemy>();
            
            if (e != null && !e.enemyStats.isDead){
                GameObject p = e.CreatePastState(swordTimeBoosted, e.facingRight, e, pastStateDuration);
                if (p != null)
                    pastStates.Add(p);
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

        foreach (GameObject ps in pastStates){
            SwordTime_Skill_Controller ps_c = ps.GetComponent<SwordTime_Skill_Controller>();

            if (ps_c.enemy == null){
                continue;
            }

            // Reset Stat
            if (ps_c.enemy.swordBuffCoroutine != null) {
                ps_c.enemy.enemyStats.StopModifyBuffCoroutine(
                    ps_c.enemy.swordBuffCoroutine,
                    35,
                    ps_c.enemy.enemyStats.fragility);
            }
        }
    }
}
