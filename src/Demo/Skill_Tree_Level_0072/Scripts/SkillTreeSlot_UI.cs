/*
 * Runs one skill tree node. Left-clicking a locked node checks its prerequisite and exclusive
 * nodes, charges its soul cost and unlocks it. Right-clicking an unlocked node rolls back that
 * node and its unlocked successors, refunding each cost. Hovering shows or hides the shared
 * tooltip. The unlocked flag is saved and loaded under the skill name as its key, so two slots
 * with the same name would share one entry.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillTreeSlot_UI : MonoBehaviour, ISaveManager, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool unlocked;
    [SerializeField] private Color lockColor;
    /// <summary>
    /// Unlocking needs at least one of these to be unlocked; an empty array imposes no requirement.
    /// </summary>
    [SerializeField] private SkillTreeSlot_UI[] shouldBeUnlocked;
    /// <summary>
    /// Unlocking fails if any of these is already unlocked.
    /// </summary>
    [SerializeField] private SkillTreeSlot_UI[] shouldBeLocked;

    [SerializeField] private SkillTreeSlot_UI[] successorSkills;

    [Header("Skill info")]
    [SerializeField] private Image skillImage;
    [SerializeField] private string skillName;
    [TextArea]
    [SerializeField] private string skillDescription;

    [Header("Skill unlock soul need")]
    [SerializeField] private int soulCost;

    public Action onClickWhenLocked;
    public Action onClickWhenUnlocked;

    #region Data Interface

    public string GetSkillName() => skillName;
    public string GetSkillDescription() => skillDescription;
    public Image GetSkillImage() => skillImage;
    public int GetSkillSoulCost() => soulCost;

    #endregion

    private void OnValidate()
    {
        gameObject.name = "SkillTreeSlot_UI - " + skillName;
    }

    private void Start()
    {
        skillImage = GetComponent<Image>();
        skillImage.color = lockColor;

        if (unlocked)
        {
            skillImage.color = Color.white;
        }
    }

    public void UnlockSkillSlot()
    {
        // One unlocked prerequisite is enough: with three listed and only the second unlocked, the
        // flag turns true and the check passes.
        bool unlockedOrNoneNeedUnlocked = false;
        for (int i = 0; i < shouldBeUnlocked.Length; i++)
        {
            if (shouldBeUnlocked[i].unlocked)
            {
                unlockedOrNoneNeedUnlocked = true;
            }
        }
        // The length test lets nodes with no prerequisites through, because the flag stays false
        // for an empty array.
        if (!unlockedOrNoneNeedUnlocked && shouldBeUnlocked.Length != 0)
        {
            UI.instance.TrunOnSkillUnlockMessage(1);
            return;
        }

        for (int i = 0; i < shouldBeLocked.Length; i++)
        {
            if (shouldBeLocked[i].unlocked)
            {
                UI.instance.TrunOnSkillUnlockMessage(2);
                return;
            }
        }

        // Souls are charged only after both structural checks pass, so a rejected unlock costs
        // nothing.
        if (!PlayerManager.instance.TrySpendSoul(soulCost))
        {
            UI.instance.TrunOnSkillUnlockMessage(3);
            return;
        }

        unlocked = true;
        skillImage.color = Color.white;
        onClickWhenLocked?.Invoke();
    }

    public void LockSkillSlot()
    {
        // Refunds the same amount that was charged on unlock.
        PlayerManager.instance.RollbackSoul(soulCost);
        unlocked = false;
        skillImage.color = lockColor;
        onClickWhenUnlocked?.Invoke();
    }

    public void RollbackSkillTree()
    {
        if (successorSkills.Length == 0)
        {
            LockSkillSlot();
            return;
        }

        // Successors are rolled back depth first before this node locks, so every unlocked node
        // below it is refunded; locked successors are skipped together with their subtrees.
        foreach (var slot in successorSkills)
        {
            if (slot.unlocked)
            {
                slot.RollbackSkillTree();
            }
        }

        LockSkillSlot();
    }

    #region Interferce realize
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (unlocked)
            {
                RollbackSkillTree();
            }
        }
        else if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (!unlocked)
            {
                UnlockSkillSlot();
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        UI.instance.skillTreeToolTip_UI.ShowToolTip(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        UI.instance.skillTreeToolTip_UI.HideToolTip();
    }
    #endregion

    #region Load and Save Interface
    public void LoadData(GameData _data)
    {
        bool value;
        // A missing key leaves the current unlocked value, such as the one set in the Inspector.
        if (_data.skillTree.TryGetValue(skillName, out value))
        {
            unlocked = value;
        }
    }
    public void SaveData(ref GameData _data)
    {
        bool value;
        // Removing and then adding replaces the stored value, since Add throws on an existing key.
        if (_data.skillTree.TryGetValue(skillName, out value))
        {
            _data.skillTree.Remove(skillName);
            _data.skillTree.Add(skillName, unlocked);
        }
        else
        {
            _data.skillTree.Add(skillName, unlocked);
        }
    }
    #endregion
}
