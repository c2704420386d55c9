/*
 * Shows a talk prompt when the player comes near and opens a dialogue when they press interact.
 * Entering the trigger registers this NPC with Talk_UI, and the prompt appears through
 * TurnOnTalkButton, which does nothing while the message box is open. While the prompt is visible,
 * Update waits for an interact press, then hides the prompt and fires triggerTalkButton. Leaving
 * the trigger hides the prompt and fires calmTalkButton. Both actions are wired to Talk_UI
 * handlers in Start and unwired in OnDestroy, so Talk_UI.instance must exist before Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using static Enums;

public class NPC : MonoBehaviour {
    public string npcId;
    [Header("Talk info")]
    public TalkType talkType;
    public Sprite npcImage;
    public string npcName;
    public bool hasTalked;
    public List<string> messages;
    public List<string> afterFirstMessages;
    public List<string> hasDefeatedLordMessages;
    public List<string> hasDefeatedLordFirstMessages;
    [SerializeField] protected GameObject talkButton;
    [SerializeField] protected bool isTalkButtonOn;
    public CapsuleCollider2D capsuleCollider2D;
    public Animator anim;
    public Action triggerTalkButton;
    public Action<NPC> calmTalkButton;

    #region Generate NPC Id
    [ContextMenu("Generate NPC Id")]
    private void GenerateNPCId() => this.npcId = Guid.NewGuid().ToString();
    #endregion

    protected virtual void Awake() {
        this.capsuleCollider2D = GetComponent<CapsuleCollider2D>();
        this.anim = GetComponentInChildren<Animator>();
    }

    protected virtual void Start() {
        this.talkButton.SetActive(false);
        this.triggerTalkButton += Talk_UI.instance.ShowNPCMessage;
        this.calmTalkButton += Talk_UI.instance.HideNPCMessage;
    }

    private void OnDestroy() {
        this.triggerTalkButton -= Talk_UI.instance.ShowNPCMessage;
        this.calmTalkButton -= Talk_UI.instance.HideNPCMessage;
    }

    protected virtual void Update() {
        // The flag is cleared to consume the press, so a single press opens the dialogue once
        // rather than on every frame it stays set.
        if (this.talkButton.activeSelf && UI.instance.interactInput) {
            UI.instance.interactInput = false;
            this.talkButton.SetActive(false);
            triggerTalkButton();
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision) {
        // This skips registering again while the prompt is already showing.
        if (this.talkButton.activeSelf) return;
        if (collision.GetComponent<Player>() != null) Talk_UI.instance.RecordNPC(this);
    }

    public void TurnOnTalkButton() {
        if (!Talk_UI.instance.messageBox.activeSelf) this.talkButton.SetActive(true);
    }

    protected virtual void OnTriggerExit2D(Collider2D collision) {
        if (collision.GetComponent<Player>() != null) {
            this.TurnOffTalkButton();
            // This NPC is passed so the hide handler receives the NPC the player walked away from.
            calmTalkButton(this);
        }
    }

    public void TurnOffTalkButton() {
        this.talkButton.SetActive(false);
    }

    public void SetHasTalked() => this.hasTalked = true;
}
