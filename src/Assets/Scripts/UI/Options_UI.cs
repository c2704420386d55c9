/*
 * Keeps the game's keyboard bindings as Input System control-path strings, applies them as binding
 * overrides to the referenced input actions, and lets the player rebind each one from an options
 * screen. InitOptionUI pushes every stored path onto its action and shows it on a label. Each
 * button handler calls Rebinding, which captures a new key, rejects any key already stored for an
 * action, and writes an accepted path back through UpdateKeyBindings, which can also raise the
 * skill or UI key-map callbacks. Through ISaveManager, LoadData restores and SaveData stores the
 * bindings, the mouse-aim and health-bar toggles and the two volume sliders. InitOptionUI applies
 * whatever keyBindings holds at that moment, so loaded bindings take effect only if LoadData ran
 * first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text.RegularExpressions;

/// <summary>
/// Serializable so it can be stored inside GameData. Each field holds one full control path, such
/// as "&lt;Keyboard&gt;/k", which is the form ApplyBindingOverride accepts and the display regex
/// strips.
/// </summary>
[System.Serializable]
public class KeyBindings
{
    public string jumpKey;
    public string moveLeftKey;
    public string moveRightKey;
    public string keepDownKey;

    public string attackKey;
    public string dashSkillKey;
    public string swordThrowSkillKey;
    public string crystalSkillKey;
    public string blackholeSkillKey;
    public string parrySkillKey;
    public string flaskUseKey;

    public string characterUIKey;
    public string craftUIKey;
    public string skillTreeUIKey;
    public string enemyCollectionUIKey;
    public string optionsUIKey;
    public string inThrowModuelKey;

    /// <summary>
    /// Defaults used whenever a KeyBindings is created with new. Every value here is a distinct
    /// key, so the duplicate check in IsInputKeyAreadyExists starts from a consistent set.
    /// </summary>
    public KeyBindings()
    {
        jumpKey = "<Keyboard>/k";
        moveLeftKey = "<Keyboard>/a";
        moveRightKey = "<Keyboard>/d";
        keepDownKey = "<Keyboard>/s";

        attackKey = "<Keyboard>/j";
        dashSkillKey = "<Keyboard>/l";
        swordThrowSkillKey = "<Keyboard>/u";
        crystalSkillKey = "<Keyboard>/e";
        blackholeSkillKey = "<Keyboard>/r";
        parrySkillKey = "<Keyboard>/n";
        flaskUseKey = "<Keyboard>/1";

        characterUIKey = "<Keyboard>/c";
        craftUIKey = "<Keyboard>/v";
        skillTreeUIKey = "<Keyboard>/b";
        enemyCollectionUIKey = "<Keyboard>/z";
        optionsUIKey = "<Keyboard>/x";
        inThrowModuelKey = "<Keyboard>/leftCtrl";
    }
}

public class Options_UI : MonoBehaviour, ISaveManager
{
    #region Input Action

    /// <summary>
    /// Both are cached by InitOptionUI and stay null until it runs. The rebinding button handlers
    /// pass them straight to Rebinding.
    /// </summary>
    private PlayerInput playerInput;
    private PlayerInput uiInput;

    /// <summary>
    /// The live binding set. LoadData replaces it with the instance from GameData, and SaveData
    /// hands the same object back. Because KeyBindings is a class, later edits are visible through
    /// GameData as well.
    /// </summary>
    public KeyBindings keyBindings;

    [Header("Input Reference info")]
    [SerializeField] private InputActionReference jumpActionRef;
    [SerializeField] private InputActionReference moveLeftActionRef;
    [SerializeField] private InputActionReference moveRightActionRef;
    [SerializeField] private InputActionReference keepDownActionRef;
    [SerializeField] private InputActionReference attackActionRef;
    [Space]
    [SerializeField] private InputActionReference dashSkillActionRef;
    [SerializeField] private InputActionReference swordThrowSkillActionRef;
    /// <summary>
    /// Has no label and no rebinding handler of its own. InitOptionUI and the "Sword Throw Skill"
    /// case in UpdateKeyBindings give it swordThrowSkillKey, so aiming and throwing share one key.
    /// </summary>
    [SerializeField] private InputActionReference aimActionRef;
    [SerializeField] private InputActionReference crystalSkillActionRef;
    [SerializeField] private InputActionReference blackholeSkillActionRef;
    [SerializeField] private InputActionReference parrySkillActionRef;
    [Space]
    [SerializeField] private InputActionReference flaskUseActionRef;
    [Space]
    [SerializeField] private InputActionReference characterUIActionRef;
    [SerializeField] private InputActionReference craftUIActionRef;
    [SerializeField] private InputActionReference skillTreeUIActionRef;
    [SerializeField] private InputActionReference enemyCollectionUIActionRef;
    [SerializeField] private InputActionReference optionsUIActionRef;
    [Space]
    [SerializeField] private InputActionReference inThrowModuleActionRef;


    [Header("Button Text info")]
    [SerializeField] private TextMeshProUGUI jumpActionText;
    [SerializeField] private TextMeshProUGUI moveLeftActionText;
    [SerializeField] private TextMeshProUGUI moveRightActionText;
    [SerializeField] private TextMeshProUGUI keepDownActionText;
    [SerializeField] private TextMeshProUGUI attackActionText;
    [Space]
    [SerializeField] private TextMeshProUGUI dashSkillActionText;
    [SerializeField] private TextMeshProUGUI swordThrowSkillActionText;
    [SerializeField] private TextMeshProUGUI crystalSkillActionText;
    [SerializeField] private TextMeshProUGUI blackholeSkillActionText;
    [SerializeField] private TextMeshProUGUI parrySkillActionText;
    [Space]
    [SerializeField] private TextMeshProUGUI flaskUseActionText;
    [Space]
    [SerializeField] private TextMeshProUGUI characterUIActionText;
    [SerializeField] private TextMeshProUGUI craftUIActionText;
    [SerializeField] private TextMeshProUGUI skillTreeUIActionText;
    [SerializeField] private TextMeshProUGUI enemyCollectionUIActionText;
    [SerializeField] private TextMeshProUGUI optionsUIActionText;
    [Space]
    [SerializeField] private TextMeshProUGUI inThrowModuleActionText;

    /// <summary>
    /// Strips the device prefix for display. For example, "&lt;Keyboard&gt;/leftCtrl" becomes
    /// "leftCtrl", ToUpper turns that into "LEFTCTRL", and the label shows "[ LEFTCTRL ]".
    /// </summary>
    string pattern = @"<[^>]+>/";

    #endregion

    [Header("Aiming info")]
    public Toggle mouseToggle;
    public bool mouseUse;
    
    [Header("Volume Slider info")]
    public VolumeSlider_UI sfxSliderUI;
    public VolumeSlider_UI bgmSliderUI;

    [Header("Heal Bar info")]
    public Toggle healthBarToggle;
    public bool healthBarUse;

    /// <summary>
    /// Subscribers are notified after a skill key or a UI-panel key changes.
    /// UpdateInGameUISkillKeyText and UpdateInGameUIUIKeyText invoke these only when they are
    /// non-null.
    /// </summary>
    public System.Action updateSkillKeyMap;
    public System.Action updateUIKeyMap;

    /// <summary>
    /// Registers the toggle handlers. From then on, any change to isOn, including one made by
    /// LoadData, runs OnMouseToggleChanged or OnHealthBarToggleChanged.
    /// </summary>
    private void Start()
    {
        mouseToggle.onValueChanged.AddListener(OnMouseToggleChanged);
        healthBarToggle.onValueChanged.AddListener(OnHealthBarToggleChanged);
    }

    /// <summary>
    /// Requires PlayerManager.instance.player and UI.instance to exist. Each stored path is applied
    /// as an override, and its label is rebuilt with the same "[ KEY ]" format that Rebinding uses.
    /// </summary>
    public void InitOptionUI()
    {
        playerInput = PlayerManager.instance.player.playerInput;
        uiInput = UI.instance.uiInput;

        jumpActionRef.action.ApplyBindingOverride(keyBindings.jumpKey);
        jumpActionText.text = "[ " + Regex.Replace(keyBindings.jumpKey, pattern, "").ToUpper() + " ]";
        // The move actions use the indexed overload with binding indexes 1 and 2. These match the
        // indexes MoveLeftRebinding and MoveRightRebinding pass, so the override lands on the
        // binding that the rebinding later targets.
        moveLeftActionRef.action.ApplyBindingOverride(1, new InputBinding { overridePath = keyBindings.moveLeftKey});
        moveLeftActionText.text = "[ " + Regex.Replace(keyBindings.moveLeftKey, pattern, "").ToUpper() + " ]";
        moveRightActionRef.action.ApplyBindingOverride(2, new InputBinding { overridePath = keyBindings.moveRightKey});
        moveRightActionText.text = "[ " + Regex.Replace(keyBindings.moveRightKey, pattern, "").ToUpper() + " ]";
        keepDownActionRef.action.ApplyBindingOverride(keyBindings.keepDownKey);
        keepDownActionText.text = "[ " + Regex.Replace(keyBindings.keepDownKey, pattern, "").ToUpper() + " ]";
        attackActionRef.action.ApplyBindingOverride(keyBindings.attackKey);
        attackActionText.text = "[ " + Regex.Replace(keyBindings.attackKey, pattern, "").ToUpper() + " ]";

        dashSkillActionRef.action.ApplyBindingOverride(keyBindings.dashSkillKey);
        dashSkillActionText.text = "[ " + Regex.Replace(keyBindings.dashSkillKey, pattern, "").ToUpper() + " ]";
        swordThrowSkillActionRef.action.ApplyBindingOverride(keyBindings.swordThrowSkillKey);
        swordThrowSkillActionText.text = "[ " + Regex.Replace(keyBindings.swordThrowSkillKey, pattern, "").ToUpper() + " ]";
        // The aim action gets the sword-throw key but no label of its own.
        aimActionRef.action.ApplyBindingOverride(keyBindings.swordThrowSkillKey);
        crystalSkillActionRef.action.ApplyBindingOverride(keyBindings.crystalSkillKey);
        crystalSkillActionText.text = "[ " + Regex.Replace(keyBindings.crystalSkillKey, pattern, "").ToUpper() + " ]";
        blackholeSkillActionRef.action.ApplyBindingOverride(keyBindings.blackholeSkillKey);
        blackholeSkillActionText.text = "[ " + Regex.Replace(keyBindings.blackholeSkillKey, pattern, "").ToUpper() + " ]";
        parrySkillActionRef.action.ApplyBindingOverride(keyBindings.parrySkillKey);
        parrySkillActionText.text = "[ " + Regex.Replace(keyBindings.parrySkillKey, pattern, "").ToUpper() + " ]";
        flaskUseActionRef.action.ApplyBindingOverride(keyBindings.flaskUseKey);
        flaskUseActionText.text = "[ " + Regex.Replace(keyBindings.flaskUseKey, pattern, "").ToUpper() + " ]";

        characterUIActionRef.action.ApplyBindingOverride(keyBindings.characterUIKey);
        characterUIActionText.text = "[ " + Regex.Replace(keyBindings.characterUIKey, pattern, "").ToUpper() + " ]";
        craftUIActionRef.action.ApplyBindingOverride(keyBindings.craftUIKey);
        craftUIActionText.text = "[ " + Regex.Replace(keyBindings.craftUIKey, pattern, "").ToUpper() + " ]";
        skillTreeUIActionRef.action.ApplyBindingOverride(keyBindings.skillTreeUIKey);
        skillTreeUIActionText.text = "[ " + Regex.Replace(keyBindings.skillTreeUIKey, pattern, "").ToUpper() + " ]";
        enemyCollectionUIActionRef.action.ApplyBindingOverride(keyBindings.enemyCollectionUIKey);
        enemyCollectionUIActionText.text = "[ " + Regex.Replace(keyBindings.enemyCollectionUIKey, pattern, "").ToUpper() + " ]";
        optionsUIActionRef.action.ApplyBindingOverride(keyBindings.optionsUIKey);
        optionsUIActionText.text = "[ " + Regex.Replace(keyBindings.optionsUIKey, pattern, "").ToUpper() + " ]";

        inThrowModuleActionRef.action.ApplyBindingOverride(keyBindings.inThrowModuelKey);
        inThrowModuleActionText.text = "[ " + Regex.Replace(keyBindings.inThrowModuelKey, pattern, "").ToUpper() + " ]";
    }


    /// <summary>
    /// Runs one interactive rebind of the action named by _functionName on binding _bindingIndex.
    /// The result arrives later through the OnComplete or OnCancel callbacks, not when this method
    /// returns.
    /// </summary>
    public void Rebinding(PlayerInput _playerInput, string _functionName, int _bindingIndex = 0)
    {
        // keyPath is captured by both callbacks. Each callback sets it from the binding's
        // effective path before using it.
        InputActionReference actionRef = null;
        TextMeshProUGUI actionText = null;
        string keyPath = "";

        // _functionName must equal one of these labels exactly. Otherwise actionRef and actionText
        // stay null, and the dereference right after the switch throws.
        switch (_functionName)
        {
            case "Jump":
                actionRef = jumpActionRef;
                actionText = jumpActionText;
                break;
            case "Move Left":
                actionRef = moveLeftActionRef;
                actionText = moveLeftActionText;
                break;
            case "Move Right":
                actionRef = moveRightActionRef;
                actionText = moveRightActionText;
                break;
            case "Keep Down":
                actionRef = keepDownActionRef;
                actionText = keepDownActionText;
                break;
            case "Attack":
                actionRef = attackActionRef;
                actionText = attackActionText;
                break;

            case "Dash Skill":
                actionRef = dashSkillActionRef;
                actionText = dashSkillActionText;
                break;
            case "Sword Throw Skill":
                actionRef = swordThrowSkillActionRef;
                actionText = swordThrowSkillActionText;
                break;
            case "Crystal Skill":
                actionRef = crystalSkillActionRef;
                actionText = crystalSkillActionText;
                break;
            case "Blackhole Skill":
                actionRef = blackholeSkillActionRef;
                actionText = blackholeSkillActionText;
                break;
            case "Parry Skill":
                actionRef = parrySkillActionRef;
                actionText = parrySkillActionText;
                break;
            case "Flask Use":
                actionRef = flaskUseActionRef;
                actionText = flaskUseActionText;
                break;

            case "Character UI":
                actionRef = characterUIActionRef;
                actionText = characterUIActionText;
                break;
            case "Craft UI":
                actionRef = craftUIActionRef;
                actionText = craftUIActionText;
                break;
            case "Skill Tree UI":
                actionRef = skillTreeUIActionRef;
                actionText = skillTreeUIActionText;
                break;
            case "Enemy Collection UI":
                actionRef = enemyCollectionUIActionRef;
                actionText = enemyCollectionUIActionText;
                break;
            case "Options UI":
                actionRef = optionsUIActionRef;
                actionText = optionsUIActionText;
                break;

            case "In Throw Module":
                actionRef = inThrowModuleActionRef;
                actionText = inThrowModuleActionText;
                break;
        }

        // Saved before the rebind starts so the duplicate branch can put this exact path back.
        string originKeyPath = actionRef.action.bindings[_bindingIndex].effectivePath;

        // While the key is captured, the PlayerInput runs the "Rebinding" map. Every callback path
        // switches back to "Control".
        _playerInput.SwitchCurrentActionMap("Rebinding");
        actionText.text = "Waiting...";
        // The Input System refuses to rebind an enabled action, so the action is disabled first.
        // Both branches of OnComplete re-enable it.
        actionRef.action.Disable();
        // Listens for the next control on the target binding. After a match it waits 0.1 s for a
        // better candidate, and Escape cancels instead of binding.
        actionRef.action.PerformInteractiveRebinding()
            .WithTargetBinding(_bindingIndex)
            .OnMatchWaitForAnother(.1f)
            .WithCancelingThrough("<Keyboard>/escape")
            .OnComplete(operation =>
        {
            // By this point the operation has already written the new key onto the binding, so
            // effectivePath is the candidate key.
            keyPath = operation.action.bindings[_bindingIndex].effectivePath;
            // ---------- Comparison ----------
            if (IsInputKeyAreadyExists(keyPath))
            {
                // The candidate matches a path already stored for some action. That includes this
                // action's own current key, so pressing the key it already has lands here too.
                operation.Dispose();
                _playerInput.SwitchCurrentActionMap("Control");
                actionRef.action.Enable();
                // Undoes the operation's new binding by overriding it with the saved path.
                // keyBindings is left unchanged.
                actionRef.action.ApplyBindingOverride(_bindingIndex, new InputBinding { overridePath = originKeyPath });
                actionText.text = "[ " + Regex.Replace(originKeyPath, pattern, "").ToUpper() + " ]";
            }
            // ---------- Updating ----------
            else
            {
                // An accepted key stays on the binding as the operation left it, and only the
                // label and keyBindings need updating.
                actionText.text = "[ " + Regex.Replace(keyPath, pattern, "").ToUpper() + " ]";
                operation.Dispose();
                _playerInput.SwitchCurrentActionMap("Control");
                actionRef.action.Enable();
                // Called after the action is re-enabled, so listeners notified from
                // UpdateKeyBindings see the action already enabled.
                UpdateKeyBindings(_functionName, keyPath);
            }
        })
            .OnCancel(operation =>
        {
            // On cancel, the binding's current effective path is read back and stored, and the
            // label shows that path.
            keyPath = operation.action.bindings[_bindingIndex].effectivePath;
            actionText.text = "[ " + Regex.Replace(keyPath, pattern, "").ToUpper() + " ]";
            operation.Dispose();
            _playerInput.SwitchCurrentActionMap("Control");
            // Enables the whole "Control" map rather than just actionRef's action.
            _playerInput.currentActionMap.Enable();
            UpdateKeyBindings(_functionName, keyPath);
        })
            .Start();
    }

    /// <summary>
    /// Copies an accepted path into the matching keyBindings field. Names are matched with the same
    /// labels as in Rebinding. Skill keys notify updateSkillKeyMap, and UI-panel keys notify
    /// updateUIKeyMap.
    /// </summary>
    private void UpdateKeyBindings(string _functionName, string _keyPath)
    {
        switch (_functionName)
        {
            case "Jump":
                keyBindings.jumpKey = _keyPath;
                break;
            case "Move Left":
                keyBindings.moveLeftKey = _keyPath;
                break;
            case "Move Right":
                keyBindings.moveRightKey = _keyPath;
                break;
            case "Keep Down":
                keyBindings.keepDownKey = _keyPath;
                break;
            case "Attack":
                keyBindings.attackKey = _keyPath;
                break;

            case "Dash Skill":
                keyBindings.dashSkillKey = _keyPath;
                UpdateInGameUISkillKeyText();
                break;
            case "Sword Throw Skill":
                keyBindings.swordThrowSkillKey = _keyPath;
                // Keeps the aim action on the same key as the sword throw after a rebind.
                aimActionRef.action.ApplyBindingOverride(_keyPath);
                UpdateInGameUISkillKeyText();
                break;
            case "Crystal Skill":
                keyBindings.crystalSkillKey = _keyPath;
                UpdateInGameUISkillKeyText();
                break;
            case "Blackhole Skill":
                keyBindings.blackholeSkillKey = _keyPath;
                UpdateInGameUISkillKeyText();
                break;
            case "Parry Skill":
                keyBindings.parrySkillKey = _keyPath;
                UpdateInGameUISkillKeyText();
                break;
            case "Flask Use":
                keyBindings.flaskUseKey = _keyPath;
                UpdateInGameUISkillKeyText();
                break;

            case "Character UI":
                keyBindings.characterUIKey = _keyPath;
                UpdateInGameUIUIKeyText();
                break;
            case "Craft UI":
                keyBindings.craftUIKey = _keyPath;
                UpdateInGameUIUIKeyText();
                break;
            case "Skill Tree UI":
                keyBindings.skillTreeUIKey = _keyPath;
                UpdateInGameUIUIKeyText();
                break;
            case "Enemy Collection UI":
                keyBindings.enemyCollectionUIKey = _keyPath;
                UpdateInGameUIUIKeyText();
                break;
            case "Options UI":
                keyBindings.optionsUIKey = _keyPath;
                UpdateInGameUIUIKeyText();
                break;

            // Movement keys, Attack and In Throw Module only update the stored path and notify no
            // listeners.
            case "In Throw Module":
                keyBindings.inThrowModuelKey = _keyPath;
                break;
        }
    }

    private void UpdateInGameUISkillKeyText()
    {
        if (updateSkillKeyMap != null)
            updateSkillKeyMap();
    }

    private void UpdateInGameUIUIKeyText()
    {
        if (updateUIKeyMap != null)
            updateUIKeyMap();
    }

    /// <summary>
    /// Each handler fixes the label and binding index for one action. Move Left and Move Right use
    /// indexes 1 and 2, and every other action uses 0.
    /// </summary>
    public void JumpRebinding() => Rebinding(playerInput, "Jump", 0);
    public void MoveLeftRebinding() => Rebinding(playerInput, "Move Left", 1);
    public void MoveRightRebinding() => Rebinding(playerInput, "Move Right", 2);
    public void KeepDownRebinding() => Rebinding(playerInput, "Keep Down", 0);
    public void AttackRebinding() => Rebinding(playerInput, "Attack", 0);

    public void DashSkillRebinding() => Rebinding(playerInput, "Dash Skill", 0);
    /// <summary>
    /// Rebinding only starts the capture, so the next line runs before the key is chosen. It
    /// reapplies the sword-throw key that is currently stored. The aim action receives the new key
    /// later, in UpdateKeyBindings.
    /// </summary>
    public void SwordThrowSkillRebinding()
    {
        Rebinding(playerInput, "Sword Throw Skill", 0);
        aimActionRef.action.ApplyBindingOverride(keyBindings.swordThrowSkillKey);
    }
    public void CrystalSkillRebinding() => Rebinding(playerInput, "Crystal Skill", 0);
    public void BlackholeSkillRebinding() => Rebinding(playerInput, "Blackhole Skill", 0);
    public void ParrySkillRebinding() => Rebinding(playerInput, "Parry Skill", 0);
    public void FlaskUseRebinding() => Rebinding(playerInput, "Flask Use", 0);

    /// <summary>
    /// The UI-panel actions and In Throw Module are rebound on uiInput, so their map switches
    /// happen on that PlayerInput, not the player's.
    /// </summary>
    public void CharacterUIRebinding() => Rebinding(uiInput, "Character UI", 0);
    public void CraftUIRebinding() => Rebinding(uiInput, "Craft UI", 0);
    public void SkillTreeUIRebinding() => Rebinding(uiInput, "Skill Tree UI", 0);
    public void EnemyCollectionUIRebinding() => Rebinding(uiInput, "Enemy Collection UI", 0);
    public void OptionsUIRebinding() => Rebinding(uiInput, "Options UI", 0);

    public void InThrowModuleRebinding() => Rebinding(uiInput, "In Throw Module", 0);


    /// <summary>
    /// Only records the choice in mouseUse. SaveData persists this field, not the toggle.
    /// </summary>
    public void OnMouseToggleChanged(bool isOn)
    {
        mouseUse = isOn;
    }

    /// <summary>
    /// Exact string comparison against all seventeen stored paths. For example, with the defaults
    /// "&lt;Keyboard&gt;/j" returns true because attackKey holds it, while "&lt;Keyboard&gt;/m"
    /// returns false.
    /// </summary>
    public bool IsInputKeyAreadyExists(string _inputKey)
    {
        if( _inputKey == keyBindings.jumpKey
            || _inputKey == keyBindings.moveLeftKey
            || _inputKey == keyBindings.moveRightKey
            || _inputKey == keyBindings.keepDownKey

            || _inputKey == keyBindings.attackKey
            || _inputKey == keyBindings.dashSkillKey
            || _inputKey == keyBindings.swordThrowSkillKey
            || _inputKey == keyBindings.crystalSkillKey
            || _inputKey == keyBindings.blackholeSkillKey
            || _inputKey == keyBindings.parrySkillKey
            || _inputKey == keyBindings.flaskUseKey

            || _inputKey == keyBindings.characterUIKey
            || _inputKey == keyBindings.craftUIKey
            || _inputKey == keyBindings.skillTreeUIKey
            || _inputKey == keyBindings.enemyCollectionUIKey
            || _inputKey == keyBindings.optionsUIKey
            || _inputKey == keyBindings.inThrowModuelKey)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Records the choice and shows or hides the player's health bar to match.
    /// </summary>
    public void OnHealthBarToggleChanged(bool isOn)
    {
        healthBarUse = isOn;
        if (isOn)
        {
            // While player.isKilling is true, switching on only records the choice and leaves the
            // bar as it is. Switching off always hides it.
            if (PlayerManager.instance.player.isKilling) return;
            PlayerManager.instance.player.ShowPlayerHealthBar();
        }
        else
        {
            PlayerManager.instance.player.HidePlayerHealthBar();
        }
    }

    #region ISaveManager
    /// <summary>
    /// Adopts GameData's KeyBindings object itself, so InitOptionUI must run afterwards for the
    /// loaded keys to reach the actions.
    /// </summary>
    public void LoadData(GameData _data)
    {
        keyBindings = _data.keyBindings;

        // If Start has already registered the listener and the value differs, setting isOn also
        // runs the toggle handler. The field is assigned directly as well, so it is correct either
        // way.
        mouseToggle.isOn = _data.mouseUse;
        mouseUse = _data.mouseUse;

        healthBarToggle.isOn = _data.healBarUse;
        healthBarUse = _data.healBarUse;

        // The mixer parameter is pushed explicitly from the slider's value after it is set.
        sfxSliderUI.slider.value = _data.sfxVolume;
        sfxSliderUI.SetMixerParameter(sfxSliderUI.slider.value);
        bgmSliderUI.slider.value = _data.bgmVolume;
        bgmSliderUI.SetMixerParameter(bgmSliderUI.slider.value);
    }

    /// <summary>
    /// Stores the keyBindings reference itself, along with the toggle flags and the current slider
    /// values.
    /// </summary>
    public void SaveData(ref GameData _data)
    {
        _data.keyBindings = keyBindings;
        _data.mouseUse = mouseUse;
        _data.healBarUse = healthBarUse;
        _data.sfxVolume = sfxSliderUI.slider.value;
        _data.bgmVolume = bgmSliderUI.slider.value;
    }
    #endregion

    /// <summary>
    /// The game is saved before the main menu loads, while this scene's objects still exist.
    /// </summary>
    public void SaveTheGame()
    {
        UI.instance.ContinueGame();
        SaveManager.instance.SaveGame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Main Menu");
    }
}
