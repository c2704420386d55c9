/*
 * Offers a shop when a Player is inside the NPC's trigger by showing a shop button. While the
 * button is up, a shopping input hides the button and talk button and opens the shop UI; with the
 * shop open, the same input closes it and restores both buttons. Each toggle starts a one-second
 * lockout so one press cannot open and close the shop.
 */
using System.Collections;
using UnityEngine;

public class ShopperNPC : NPC {
    [Header("Shop info")]
    [SerializeField] protected bool isShopButtonOn;
    [SerializeField] protected GameObject shopButton;
    [SerializeField] protected Shop_UI shop_UI;
    [Header("Shop UI")]
    [SerializeField] private bool busyForShopUI;

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
        this.isShopButtonOn = false;
        this.shopButton.SetActive(false);
        this.shop_UI.gameObject.SetActive(false);
    }

    protected override void Update() {
        base.Update();
        // During the lockout no toggle is handled, and the input flag is left untouched.
        if (this.busyForShopUI) return;
        if (this.isShopButtonOn) {
            if (UI.instance.shoppingInput) {
                // The flag is cleared so one press is consumed by a single toggle.
                UI.instance.shoppingInput = false;
                this.calmTalkButton(this);
                this.TurnOffShopButton();
                this.TurnOffTalkButton();
                this.shop_UI.gameObject.SetActive(true);
                StartCoroutine(BusyFor());
            }
        } else {
            // The shop button is off while the shop UI is open, so this branch handles closing.
            if (this.shop_UI.gameObject.activeSelf && UI.instance.shoppingInput) {
                UI.instance.shoppingInput = false;
                this.shop_UI.gameObject.SetActive(false);
                this.TurnOnShopButton();
                this.TurnOnTalkButton();
                StartCoroutine(BusyFor());
            }
        }
    }

    public void TurnOnShopButton() {
        this.isShopButtonOn = true;
        this.shopButton.SetActive(true);
    }

    public void TurnOffShopButton() {
        this.isShopButtonOn = false;
        this.shopButton?.SetActive(false);
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);
        // Ignores non-players and repeat entries while the button is already shown.
        if (this.isShopButtonOn || collision.GetComponent<Player>() == null) return;
        this.TurnOnShopButton();
    }

    protected override void OnTriggerExit2D(Collider2D collision) {
        base.OnTriggerExit2D(collision);
        if (!this.isShopButtonOn || collision.GetComponent<Player>() == null) return;
        this.TurnOffShopButton();
    }

    private IEnumerator BusyFor() {
        this.busyForShopUI = true;
        float waitDuration = 1;
        float waitTimer = 0;
        while (waitTimer < waitDuration) {
            // Unscaled time keeps the lockout running even when Time.timeScale is zero.
            waitTimer += Time.unscaledDeltaTime;
            yield return null;
        }
        this.busyForShopUI = false;
    }
}
