/*
 * Spawns clones of the player from a prefab and keeps the tracked ones in a capped, oldest-first
 * list. CreateClone counts clones up to maxCloneNumber, and at the cap it makes the oldest one
 * disappear and replaces it. CreateClone_Blackhole spawns an untracked clone that uses the
 * blackhole skill's damage settings. A skill-tree slot toggles cloneBoosted through its click
 * events, and Start applies the slot's saved state.
 */
using System.Collections.Generic;
using UnityEngine;

public class Skill_Clone : Skill
{
    [Header("Clone info")]
    [SerializeField] private bool cloneAttackUnlocked;
    [SerializeField] private bool cloneBoosted;
    [Space]
    [SerializeField] private float cloneDuration;
    [SerializeField] private GameObject clonePrefab;
    /// <summary>
    /// Ordered oldest first, so index 0 is the clone replaced when the cap is reached.
    /// </summary>
    public List<GameObject> cloneInList = new();
    public readonly object cloneListLock = new();

    [Header("Inherit info")]
    public float inheritPercentage;

    [Header("Clone amount")]
    public int maxCloneNumber;
    /// <summary>
    /// Raised here only while below maxCloneNumber; a swap at the cap leaves it unchanged.
    /// </summary>
    public int currentCloneNumber;

    [Header("Skill Tree Buttons")]
    public SkillTreeSlot_UI unlockedButtonOfMentalPower;


    public override void UseSkill()
    {
        base.UseSkill();
    }

    protected override void Start()
    {
        base.Start();

        InitCloneSkill();
    }

    public void CreateClone(Transform _newTranform, CloneOriginal _cloneOriginal)
    {
        GameObject newClone;

        if (currentCloneNumber < maxCloneNumber)
        {
            lock (cloneListLock)
            {
                currentCloneNumber++;

                newClone = Instantiate(clonePrefab);
                cloneInList.Add(newClone);
            }
        }
        else if (currentCloneNumber == maxCloneNumber)
        {
            lock (cloneListLock)
            {
                // At the cap the oldest clone leaves the list and is told to disappear, so the
                // length stays fixed: with max 2 and clones A, B, a new C leaves B, C.
                GameObject clone = cloneInList[0];
                cloneInList.RemoveAt(0);
                clone.GetComponent<Clone_Skill_Controller>().StartCloneDisappear(true);

                newClone = Instantiate(clonePrefab);
                cloneInList.Add(newClone);
            }
        }
        else
        {
            // Reached only when the counter is already above the cap; the clone is still spawned
            // but is not added to the list.
            newClone = Instantiate(clonePrefab);
            Debug.Log("Current number can not bigger than max number!");
        }

        // Every branch assigns newClone, so each spawned clone is set up at the given transform's
        // position, facing the way the player faces.
        newClone.GetComponent<Clone_Skill_Controller>().SetupClone(_newTranform.position,
            cloneDuration, cloneAttackUnlocked, cloneBoosted, player.facingRight,
            _cloneOriginal, damageKind, inheritPercentage);
    }
    public void CreateClone_Blackhole(Vector2 _newPosition, float _facingRight, CloneOriginal _cloneOriginal)
    {
        // Skips the cap and the list, always enables the clone's attack, and uses the facing
        // passed in rather than the player's.
        GameObject newClone = Instantiate(clonePrefab);

        newClone.GetComponent<Clone_Skill_Controller>().SetupClone(_newPosition,
            cloneDuration, true, cloneBoosted, _facingRight, _cloneOriginal, 
            player.skill.blackhole.damageKind, player.skill.blackhole.inheritPercentage);
    }

    private void InitCloneSkill()
    {
        // Reset first so that only the slot's saved unlocked state can turn the boost on.
        cloneBoosted = false;

        if (unlockedButtonOfMentalPower.unlocked)
        {
            UnlockMentalPower();
        }
    }

    private void OnEnable()
    {
        // A click on the locked slot boosts and a click on the unlocked slot unboosts; OnDisable
        // removes the same two handlers.
        unlockedButtonOfMentalPower.onClickWhenLocked += UnlockMentalPower;
        unlockedButtonOfMentalPower.onClickWhenUnlocked += LockMentalPower;
    }

    private void OnDisable()
    {
        unlockedButtonOfMentalPower.onClickWhenLocked -= UnlockMentalPower;
        unlockedButtonOfMentalPower.onClickWhenUnlocked -= LockMentalPower;
    }

    private void UnlockMentalPower()
    {
        cloneBoosted = true;
    }

    private void LockMentalPower()
    {
        cloneBoosted = false;
    }

}
