/*
 * Routes input actions to six menus, of which only one is shown at a time, and pauses through
 * Time.timeScale while a menu is open. It tracks three held inputs as flags for other scripts and
 * shows timed skill-unlock messages. Actions are hooked in OnEnable and unhooked in OnDisable, and
 * Start shows the in-game view and initialises the options menu.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class UI : MonoBehaviour
{
    public static UI instance;

    [Header("Menu info")]
    [SerializeField] private InGame_UI inGameUI;
    [SerializeField] private GameObject characterUI;
    [SerializeField] private GameObject craftUI;
    [SerializeField] private GameObject skillTreeUI;
    [SerializeField] private GameObject enemyCollectionUI;
    [SerializeField] private Options_UI optionsUI;

    [Header("Tool tip info")]
    public ItemToolTip_UI itemToolTip_UI;
    public MaterialToolTip_UI materialToolTip;
    public StatToolTip_UI statToolTip_UI;
    public SkillTreeToolTip_UI skillTreeToolTip_UI;
    public CraftWindow_UI craftWindow_UI;

    [Header("Skill unlock message info")]
    [SerializeField] private TextMeshProUGUI skillUnlockMessage;
    [SerializeField] private float skillUnlockMessageDuration = 1.5f;
    private Coroutine skillUnlockMessageCoroutine;
    /// <summary>
    /// Indexed by TrunOnSkillUnlockMessage; only indexes 0 to 3 are valid, and any other index
    /// throws.
    /// </summary>
    private readonly string[] skillUnlockMessages = { "", "Unlock the previous skill first", "A conflicting skill is already unlocked", "Not enough souls" };

    /// <summary>
    /// UILock: while it is set, menu keys do nothing, except the options key when the player is
    /// dead.
    /// </summary>
    [Header("Input info")]
    public bool UILock;
    public bool interactInput;
    public bool shoppingInput;
    public bool throwModuleInput;
    public PlayerInput uiInput { get; private set; }
    private readonly string[] uiActionNames = { "Character UI", "Craft UI", "Skill Tree UI", "Enemy Collection UI", "Options UI", "In Throw Module", "Interact", "Shopping" };
    /// <summary>
    /// These actions also get canceled events, so their flags fall back to false on release.
    /// </summary>
    private readonly string[] uiHeldActionNames = { "In Throw Module", "Interact", "Shopping" };

    public bool isGamePaused { get; private set; }
    public Action onGamePause;
    public Action onGameContinue;

    private void Awake()
    {
        // The newer object wins, and the previous instance's whole GameObject is destroyed.
        if (instance != null)
            Destroy(instance.gameObject);
        instance = this;

        uiInput = GetComponent<PlayerInput>();
    }

    private void OnEnable()
    {
        foreach (string actionName in uiActionNames)
            uiInput.actions[actionName].performed += OnUIInput;
        foreach (string actionName in uiHeldActionNames)
            uiInput.actions[actionName].canceled += OnUIInput;
    }

    private void OnDisable()
    {
        foreach (string actionName in uiActionNames)
            uiInput.actions[actionName].performed -= OnUIInput;
        foreach (string actionName in uiHeldActionNames)
            uiInput.actions[actionName].canceled -= OnUIInput;
    }

    private void Start()
    {
        SwitchInGameUI();
        optionsUI.InitOptionUI();
    }

    #region Input
    private void OnUIInput(InputAction.CallbackContext _ctx)
    {
        switch (_ctx.action.name)
        {
            case "Character UI":        SwitchWithKeyTo(characterUI); break;
            case "Craft UI":            SwitchWithKeyTo(craftUI); break;
            case "Skill Tree UI":       SwitchWithKeyTo(skillTreeUI); break;
            case "Enemy Collection UI": SwitchWithKeyTo(enemyCollectionUI); break;
            case "Options UI":          SwitchWithKeyTo(optionsUI.gameObject); break;
            // _ctx.performed is true on press and false in the canceled call. Holding Interact
            // therefore keeps interactInput true until release.
            case "In Throw Module":     throwModuleInput = _ctx.performed; break;
            case "Interact":            interactInput = _ctx.performed; break;
            case "Shopping":            shoppingInput = _ctx.performed; break;
        }
    }

    private void SwitchWithKeyTo(GameObject _menu)
    {
        // a dead player keeps the options, whose save brings the revival at a candle
        if (UILock && (_menu != optionsUI.gameObject || !PlayerManager.instance.player.playerStats.isDead))
            return;

        // The same key toggles: an open menu closes to the in-game view and resumes, and a closed
        // one opens and pauses.
        if (_menu.activeSelf)
        {
            SwitchInGameUI();
            ContinueGame();
        }
        else
        {
            Switch2(_menu);
            PauseGame();
        }
    }
    #endregion

    #region Menu
    public void Switch2(GameObject _menu)
    {
        // Exactly one of the six is left active; a menu not in the list would hide all six.
        foreach (GameObject menu in new GameObject[] { inGameUI.gameObject, characterUI, craftUI, skillTreeUI, enemyCollectionUI, optionsUI.gameObject })
            menu.SetActive(menu == _menu);
    }

    public void SwitchInGameUI() => Switch2(inGameUI.gameObject);

    public InGame_UI GetInGameUI() => inGameUI;

    public Options_UI GetOptionsUI() => optionsUI;
    #endregion

    #region Pause
    public void PauseGame()
    {
        isGamePaused = true;
        // A zero time scale freezes scaled time, while unscaled timers such as the message below
        // keep running.
        Time.timeScale = 0;
        onGamePause?.Invoke();
    }

    public void ContinueGame()
    {
        isGamePaused = false;
        Time.timeScale = 1;
        onGameContinue?.Invoke();
    }
    #endregion

    #region Skill unlock message
    public void TrunOnSkillUnlockMessage(int _index)
    {
        // A new message cancels the running one, so the new one gets the full duration.
        if (skillUnlockMessageCoroutine != null)
            StopCoroutine(skillUnlockMessageCoroutine);
        skillUnlockMessageCoroutine = StartCoroutine(ShowSkillUnlockMessage(_index));
    }

    private IEnumerator ShowSkillUnlockMessage(int _index)
    {
        skillUnlockMessage.text = skillUnlockMessages[_index];
        skillUnlockMessage.gameObject.SetActive(true);

        float timer = 0;
        while (timer < skillUnlockMessageDuration)
        {
            // Unscaled time keeps the message timing while the game is paused; with the default
            // 1.5 seconds, it hides after about 1.5 real seconds.
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        skillUnlockMessage.gameObject.SetActive(false);
        skillUnlockMessageCoroutine = null;
    }
    #endregion
}
