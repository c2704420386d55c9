/*
 * Singleton dialogue box for NPCs. RecordNPC picks the NPC and is ignored while the box is open.
 * ShowNPCMessage chooses a message list from the story flags and opens the box, and each interact
 * press in Update advances one line. When the list runs out, the box closes, the NPC is marked as
 * talked to and its talk button comes back. The two story flags are saved and loaded through
 * ISaveManager.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Talk_UI : MonoBehaviour, ISaveManager {
    public static Talk_UI instance;

    [Header("Message box info")]
    public GameObject messageBox;
    [SerializeField] private TextMeshProUGUI npcNameText;
    [SerializeField] private Image npcImage;
    [SerializeField] private TextMeshProUGUI messageText;

    public NPC npc { get; private set; }
    private List<string> currentMessages;
    private int messageIndex;

    [Header("Story info")]
    [SerializeField] private bool hasPassedTraining;
    [SerializeField] private bool hasDefeatedLord;

    private void Awake() {
        // A newer instance takes over and destroys the older one's whole GameObject.
        if (instance != null) Destroy(instance.gameObject);
        instance = this;
    }

    private void Update() {
        // The input flag is consumed here, so one press advances exactly one line.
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
        // RecordNPC must have run first. After the lord is defeated, the lord lists take priority;
        // otherwise afterFirstMessages are used once this NPC was talked to or training was
        // passed.
        if (this.hasDefeatedLord) this.currentMessages = this.npc.hasTalked ? this.npc.hasDefeatedLordMessages : this.npc.hasDefeatedLordFirstMessages;
        else this.currentMessages = this.npc.hasTalked || this.hasPassedTraining ? this.npc.afterFirstMessages : this.npc.messages;

        this.npcNameText.text = this.npc.npcName;
        this.npcImage.sprite = this.npc.npcImage;
        // Starting at -1 makes the NextMessage call below show index 0; an empty list closes the
        // box at once.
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

    public void PassedTraining() => this.hasPassedTraining = true;

    public void DefeatedLord() => this.hasDefeatedLord = true;

    #region Save
    public void LoadData(GameData _data) {
        this.hasPassedTraining = _data.hasPassedTraining;
        this.hasDefeatedLord = _data.hasDefeatedLord;
    }

    public void SaveData(ref GameData _data) {
        _data.hasPassedTraining = this.hasPassedTraining;
        _data.hasDefeatedLord = this.hasDefeatedLord;
    }
    #endregion
}
