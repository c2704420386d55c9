using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Talk_UI : MonoBehaviour {
    public static Talk_UI instance;

    [Header("Message box info")]
    public GameObject messageBox;
    [SerializeField] private TextMeshProUGUI npcNameText;
    [SerializeField] private Image npcImage;
    [SerializeField] private TextMeshProUGUI messageText;

    public NPC npc { get; private set; }
    private List<string> currentMessages;
    private int messageIndex;

    // the story so far, carried from level to level
    private static bool hasPassedTraining;
    private static bool hasDefeatedLord;

    private void Awake() {
        if (instance != null) Destroy(instance.gameObject);
        instance = this;
    }

    private void Update() {
        if (!this.messageBox.activeSelf || !UI.instance.interactInput) return;
        UI.instance.interactInput = false;
        this.NextMessage();
    }

    public void RecordNPC(NPC _npc) {
        if (this.messageBox.activeSelf) return;
        this.npc = _npc;
        this.npc.TurnOnTalkButton();
    }

    public void ShowNPCMessage() {
        if (hasDefeatedLord) this.currentMessages = this.npc.hasTalked ? this.npc.hasDefeatedLordMessages : this.npc.hasDefeatedLordFirstMessages;
        else this.currentMessages = this.npc.hasTalked || hasPassedTraining ? this.npc.afterFirstMessages : this.npc.messages;

        this.npcNameText.text = this.npc.npcName;
        this.npcImage.sprite = this.npc.npcImage;
        this.messageIndex = -1;
        this.messageBox.SetActive(true);
        this.NextMessage();
    }

    private void NextMessage() {
        if (++this.messageIndex < this.currentMessages.Count) {
            this.messageText.text = this.currentMessages[this.messageIndex];
            return;
        }

        this.messageBox.SetActive(false);
        this.npc.SetHasTalked();
        this.npc.TurnOnTalkButton();
    }

    public void HideNPCMessage(NPC _npc) {
        if (_npc == this.npc) this.messageBox.SetActive(false);
    }

    public void PassedTraining() => hasPassedTraining = true;

    public void DefeatedLord() => hasDefeatedLord = true;
}
