/*
 * Shows an element sprite that is visible only when the options enable the health bar and the
 * player's isKilling flag is off. Otherwise the sprite is still assigned but fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElementsPresentSlot_UI : MonoBehaviour
{
    [SerializeField] Image elementsImage;

    public void UpdateSlot(Sprite sprite)
    {
        if (UI.instance.GetOptionsUI().healthBarUse && !PlayerManager.instance.player.isKilling)
        {
            elementsImage.color = Color.white;
        }
        else
        {
            elementsImage.color = new(1, 1, 1, 0);
        }
        elementsImage.sprite = sprite;
    }

    public void CleanUpSlot()
    {
        elementsImage.sprite = null;
        elementsImage.color = Color.clear;
    }
}
