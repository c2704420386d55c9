/*
 * One shop entry. SetupGoodsSlot fills the icon, name and cost from item data, and a press shows
 * that item in the goods window of the Shop_UI found among the parents at Start.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GoodsSlot_UI : MonoBehaviour, IPointerDownHandler
{
  [SerializeField] Shop_UI shop_UI;
  [SerializeField] ItemData itemData;

  [SerializeField] Image goodsImage;
  [SerializeField] TextMeshProUGUI goodsName;
  [SerializeField] TextMeshProUGUI goodsCost;

  private void Start()
  {
    shop_UI = GetComponentInParent<Shop_UI>();
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    shop_UI.goodsWindow_UI.SetupGoodsWindow(itemData);
  }

  public void SetupGoodsSlot(ItemData _itemData)
  {
    // Null data leaves the slot and its stored item unchanged.
    if (_itemData == null)
    {
      return;
    }

    itemData = _itemData;
    goodsImage.sprite = _itemData.icon;
    goodsName.text = _itemData.itemName;
    goodsCost.text = "Cost: " + _itemData.itemCost.ToString();
  }
}
