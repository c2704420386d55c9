/*
 * Rebuilds the shop's goods list from a serialized list of item data, spawning one slot per item.
 * It then shows the first item in the goods window, or a reminder when the list is empty. A
 * pointer press on the list reruns the whole rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GoodsList_UI : MonoBehaviour, IPointerDownHandler
{
  [SerializeField] Shop_UI shop_UI;

  [SerializeField] GameObject selectArrow;

  [SerializeField] Transform goodsSlotParent;
  [SerializeField] GameObject goodsSlotPrefab;

  [SerializeField] List<ItemData> goods;

  public void SetupGoodsList()
  {
    for (int i = 0; i < goodsSlotParent.childCount; i++)
    {
      // Destroy takes effect at the end of the frame, so childCount and the child indexes stay
      // stable here and every old slot is removed.
      Destroy(goodsSlotParent.GetChild(i).gameObject);
    }

    for (int i = 0; i < goods.Count; i++)
    {
      Instantiate(goodsSlotPrefab, goodsSlotParent).GetComponent<GoodsSlot_UI>().SetupGoodsSlot(goods[i]);
    }

    UpdateSelectArrow();
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    SetupGoodsList();
  }

  private void UpdateSelectArrow()
  {
    selectArrow.transform.position = new Vector2(selectArrow.transform.position.x, transform.position.y);

    if (goods.Count > 0)
    {
      shop_UI.goodsWindow_UI.SetupGoodsWindow(goods[0]);
    }
    else
    {
      shop_UI.goodsWindow_UI.TurnOnRemindMessage();
    }
  }
}
