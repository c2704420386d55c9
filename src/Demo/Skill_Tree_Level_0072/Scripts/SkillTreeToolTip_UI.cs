/*
 * Fills the skill tooltip from a skill tree slot, then shows it. It hides again by deactivating
 * its own GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillTreeToolTip_UI : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI skillNameText;
    [SerializeField] private TextMeshProUGUI skillDescriptionText;
    [SerializeField] private Image skillImage;
    [SerializeField] private TextMeshProUGUI skillSoulCostText;

    public void ShowToolTip(SkillTreeSlot_UI _slot)
    {
        skillNameText.text = _slot.GetSkillName();
        skillDescriptionText.text = _slot.GetSkillDescription();
        // Only the sprite is copied from the slot's Image, so the tooltip keeps its own Image
        // component.
        skillImage.sprite = _slot.GetSkillImage().sprite;
        skillSoulCostText.text = _slot.GetSkillSoulCost().ToString();
        gameObject.SetActive(true);
    }

    public void HideToolTip() => gameObject.SetActive(false);
}
