/*
 * Opening the shop panel pauses the game and locks the main UI, and closing it restores the
 * in-game UI and resumes play. The goods list is built at Start, and ExitShop hides the panel and
 * shows the shopper's buttons again.
 */
using UnityEngine;

public class Shop_UI : MonoBehaviour
{
  public ShopperNPC shopper;

  public GoodsWindow_UI goodsWindow_UI;

  public GoodsList_UI goodsList_UI;

  [SerializeField] UI ui;

  [Header("Game pause info")]
  public float gameTimeScale = 0;

  private void Awake()
  {
    ui = UI.instance;
  }

  private void OnEnable()
  {
    shopper = FindObjectOfType<ShopperNPC>(true);

    ui.Switch2(null);
    ui.UILock = true;
    ui.PauseGame();
  }

  private void OnDisable()
  {
    // Checking first means the UI is not touched if it has already been destroyed.
    if (ui != null && ui.gameObject != null)
    {
      ui.SwitchInGameUI();
      ui.UILock = false;
      ui.ContinueGame();
    }
  }

  private void CloseShopUI()
  {
    gameObject.SetActive(false);
  }

  private void Start()
  {
    goodsList_UI.SetupGoodsList();
  }

  public void ExitShop()
  {
    gameObject.SetActive(false);
    shopper.TurnOnShopButton();
    shopper.TurnOnTalkButton();
  }
}
