/*
 * Shows one player stat's current value and, on hover, its description in the shared stat tooltip.
 * In the editor, OnValidate renames the object after the stat and fills the labels. At Start the
 * real value is read from the player's stats for the chosen stat type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class StatSlot_UI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] string statName;
	[SerializeField] StatType statType;
	[SerializeField] TextMeshProUGUI statValueText;
	[SerializeField] TextMeshProUGUI statNameText;
	[TextArea]
	[SerializeField] string statDescription;

	private void OnValidate()
	{
		this.gameObject.name = "Stat - " + statName;

		if (statNameText != null)
		{
			statNameText.text = statName;
		}

		statValueText.text = "521";
	}

	private void Start()
	{
		UpdateStatValueUI();
	}

	public void UpdateStatValueUI()
	{
		Player player = PlayerManager.instance.player;

		// With no stats component on the player, the update is skipped and the earlier text stays.
		if (player.playerStats != null)
		{
			statValueText.text = player.playerStats.GetStat2Modify(statType).GetValue().ToString();
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		UI.instance.statToolTip_UI.ShowStatToolTip(statDescription, this.transform);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		UI.instance.statToolTip_UI.HideStatToolTip();
	}
}
