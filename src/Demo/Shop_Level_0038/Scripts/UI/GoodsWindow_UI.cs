/*
 * Shows one shop item's details and lets the player buy it. SetupGoodsWindow stores the item and
 * fills in its name, cost, icon and description. BuyGoods later charges souls for that stored
 * item, adds it to the inventory according to its type, and shows a green or red result message.
 * The remind message and the other window components are always toggled as opposites, so showing
 * one view hides the other.
 */
using System.Collections.Generic;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoodsWindow_UI : MonoBehaviour
{
  /// <summary>
  /// Set by SetupGoodsWindow and read by BuyGoods, so the window must be set up before its buy
  /// button is used.
  /// </summary>
  private ItemData itemData;

  [SerializeField] UnityEngine.UI.ScrollRect scrollRect;

  [SerializeField] TextMeshProUGUI goodsName;
  [SerializeField] TextMeshProUGUI goodsCost;
  [SerializeField] Image goodsImage;
  [SerializeField] TextMeshProUGUI goodsDescription;
  [SerializeField] List<GameObject> goodsWindowOtherComponents;
  [SerializeField] GameObject remindMessage;

  [SerializeField] GameObject buyMessage;
  [SerializeField][TextArea] string buyFailedMessage;
  [SerializeField][TextArea] string buySucceededMessage;

  private void Start()
  {
    buyMessage.SetActive(false);
  }

  public void SetupGoodsWindow(ItemData _itemData)
  {
    TurnOffRemindMessage();

    itemData = _itemData;

    goodsName.text = _itemData.itemName;
    goodsCost.text = "Cost: " + _itemData.itemCost.ToString();
    goodsImage.sprite = _itemData.icon;
    goodsDescription.text = _itemData.GetLiteraryDescription();

    // A value of 1 is the top of the scroll range, so each newly shown item starts at the
    // beginning of its description.
    scrollRect.verticalNormalizedPosition = 1;
  }

  public void TurnOnRemindMessage()
  {
    remindMessage.gameObject.SetActive(true);

    foreach (GameObject item in goodsWindowOtherComponents)
    {
      item.gameObject.SetActive(false);
    }
  }

  public void TurnOffRemindMessage()
  {
    remindMessage.gameObject.SetActive(false);

    foreach (GameObject item in goodsWindowOtherComponents)
    {
      item.gameObject.SetActive(true);
    }
  }

  public void BuyGoods()
  {
    // The search includes inactive objects, so it finds the text even while the message object is
    // still hidden.
    TextMeshProUGUI textOfMessage = buyMessage.GetComponentInChildren<TextMeshProUGUI>(true);

    if (PlayerManager.instance.TrySpendSoul(itemData.itemCost))
    {
      if (itemData.itemType == ItemType.Material)
      {
        Inventory.instance.AddMaterial2Inventroy(itemData);
      }
      else if (itemData.itemType == ItemType.Equipment)
      {
        Inventory.instance.AddEquipment2Inventory(itemData as ItemDataEquipment);
      }

      textOfMessage.text = buySucceededMessage;
      textOfMessage.color = Color.green;
    }
    else
    {
      textOfMessage.text = buyFailedMessage;
      textOfMessage.color = Color.red;
    }

    buyMessage.SetActive(true);
  }

  public void TurnOffBuyMessage()
  {
    buyMessage.SetActive(false);
  }
}
