/*
 * Drives the in-game HUD: health bars for the player and up to one boss per configured slot, skill
 * slots with charge counts and cooldown overlays, an animated soul counter, and key-binding
 * labels. Health and soul values change through coroutines started from stat and manager events,
 * while Update polls every skill's cooldown each frame. Each skill keeps a pair of fields (storage
 * as capacity, current as available charges) that the Adjust methods reset, the use events
 * decrement and the cooldown checks refill. The HUD also holds a static instance that other code
 * uses to call the public setters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using TMPro;

public class InGame_UI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a newer HUD destroys the older one's GameObject and takes its place.
    /// </summary>
    public static InGame_UI instance;

    [SerializeField] private SkillManager skills;


    [Header("Health bar related")]
    [SerializeField] private PlayerStats playerStats;

    /// <summary>
    /// Starts with one null entry so that index 0, the only index the player bars use, is valid
    /// before any animation runs.
    /// </summary>
    private List<Coroutine> playerWhiteCoroutine = new List<Coroutine> { null };
    private List<Coroutine> playerRedCoroutine = new List<Coroutine> { null };
    [SerializeField] private List<Slider> playerSliderWhite;
    [SerializeField] private List<Slider> playerSliderRed;



    [Header("Boss Health bar related")]
    [SerializeField] private List<GameObject> bossHealth_UI;
    [SerializeField] private List<EnemyStats> bossStats;

    /// <summary>
    /// Empty until ArrangeBossHealthUI adds one null per boss UI slot, keeping these lists the same
    /// length as bossHealth_UI.
    /// </summary>
    private List<Coroutine> bossWhiteCoroutine = new List<Coroutine>();
    private List<Coroutine> bossRedCoroutine = new List<Coroutine>();
    [SerializeField] private List<Slider> bossSliderWhite;
    [SerializeField] private List<Slider> bossSliderRed;



    [Header("Skill Image")]
    [SerializeField] private Sprite emptySkillImage;
    [SerializeField] private Sprite flaskSkillImage;

    [Space]
    [SerializeField] private int flaskStorage;
    [SerializeField] private int flaskCurrent;
    [SerializeField] private Image flaskSkillRelatedImage;

    [SerializeField] private int dashStorage;
    [SerializeField] private int dashCurrent;
    [SerializeField] private Image dashSkillRelatedImage;

    [SerializeField] private int parryStorage;
    [SerializeField] private int parryCurrent;
    [SerializeField] private Image parrySkillRelatedImage;

    [SerializeField] private int swordStorage;
    [SerializeField] private int swordCurrent;
    [SerializeField] private Image swordSkillRelatedImage;

    [SerializeField] private int crystalStorage;
    [SerializeField] private int crystalCurrent;
    [SerializeField] private Image crystalSkillRelatedImage;

    [SerializeField] private int blackholeStorage;
    [SerializeField] private int blackholeCurrent;
    [SerializeField] private Image blackholeSkillRelatedImage;



    [Header("Storage Text info")]
    [SerializeField] private TextMeshProUGUI flaskText;
    [SerializeField] private TextMeshProUGUI dashText;
    [SerializeField] private TextMeshProUGUI parryText;
    [SerializeField] private TextMeshProUGUI swordText;
    [SerializeField] private TextMeshProUGUI crystalText;
    [SerializeField] private TextMeshProUGUI blackholeText;

    [Header("Key Text info")]
    [SerializeField] private TextMeshProUGUI flaskKeyText;
    [SerializeField] private TextMeshProUGUI dashKeyText;
    [SerializeField] private TextMeshProUGUI parryKeyText;
    [SerializeField] private TextMeshProUGUI swordKeyText;
    [SerializeField] private TextMeshProUGUI crystalKeyText;
    [SerializeField] private TextMeshProUGUI blackholeKeyText;



    [Space]
    [SerializeField] private TextMeshProUGUI characterUIKeyText;
    [SerializeField] private TextMeshProUGUI craftUIKeyText;
    [SerializeField] private TextMeshProUGUI skillTreeUIKeyText;
    [SerializeField] private TextMeshProUGUI enemyCollectionUIKeyText;
    [SerializeField] private TextMeshProUGUI optionsUIKeyText;



    [Header("Soul info")]
    [SerializeField] private TextMeshProUGUI soulAmountText;

    /// <summary>
    /// Value the soul counter animates from; SoulAmountChanged overwrites it with the new target as
    /// soon as it starts.
    /// </summary>
    [SerializeField] private int lastTimeSoulAmount;
    private Coroutine soulAmountCoroutine;

    /// <summary>
    /// Redraws bars and slots on each enable, because health events that arrive while the object is
    /// inactive are skipped and OnDisable drops the subscriptions. On the first enable this runs
    /// before Start.
    /// </summary>
    private void OnEnable()
    {
        IncreasePlayerHealthUI();

        for (int i = 0; i < bossStats.Count; i++)
        {
            if (bossStats[i] != null)
            {
                IncreaseBossHealthUI(i);
            }
        }

        playerStats.onHealthIncreased += IncreasePlayerHealthUI;
        playerStats.onHealthDecreased += DecreasePlayerHealthUI;

        AdjustFlaskSkill();
        AdjustDashSkill();
        AdjustParrySkill();
        AdjustSwordSkill();
        AdjustCrystalSkill();
        AdjustBlackhole();

        UpdateSoulAmount();
    }

    private void OnDisable()
    {
        playerStats.onHealthIncreased -= IncreasePlayerHealthUI;
        playerStats.onHealthDecreased -= DecreasePlayerHealthUI;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // The previously registered HUD is destroyed, so the newest instance wins.
            Destroy(instance.gameObject);
            instance = this;
        }

        PlayerManager.instance.onSoulAmountChanged += UpdateSoulAmount;
    }

    private void Start()
    {
        // Start runs after OnEnable, so the bars are drawn again here, and then boss slots are
        // assigned from the enemies present at this moment.
        IncreasePlayerHealthUI();
        ArrangeBossHealthUI();

        // Each lambda captures this object, so the ref arguments point at the live fields and a
        // use event decrements the same counter that Update refills.
        Inventory.instance.onFlaskUse += () => SetCoolDownIf(flaskSkillRelatedImage, flaskText, flaskStorage, ref flaskCurrent);
        skills.dash.onSkillUse         += () => SetCoolDownIf(dashSkillRelatedImage,  dashText,  dashStorage,  ref dashCurrent);
        skills.parry.onSkillUse        += () => SetCoolDownIf(parrySkillRelatedImage, parryText, parryStorage, ref parryCurrent);
        skills.swordThrow.onSkillUse   += () => SetCoolDownIf(swordSkillRelatedImage, swordText, swordStorage, ref swordCurrent);
        skills.crystal.onSkillUse      += () => SetCoolDownIf(crystalSkillRelatedImage,  crystalText,  crystalStorage,  ref crystalCurrent);
        skills.blackhole.onSkillUse    += () => SetCoolDownIf(blackholeSkillRelatedImage, blackholeText, blackholeStorage, ref blackholeCurrent);

        UI.instance.GetOptionsUI().updateSkillKeyMap += UpdateSkillKeyText;
        UI.instance.GetOptionsUI().updateUIKeyMap    += UpdateUIKeyText;

        AdjustFlaskSkill();
        AdjustDashSkill();
        AdjustParrySkill();
        AdjustSwordSkill();
        AdjustCrystalSkill();
        AdjustBlackhole();

        UpdateSoulAmount();
        UpdateSkillKeyText();
        UpdateUIKeyText();
    }

    private void Update()
    {
        // Flask uses the Player overload because its timer is read from the player and its length
        // from the inventory, not from a Skill.
        CheckCoolDownOf(playerStats.player,  flaskSkillRelatedImage,  flaskText,  Inventory.instance.flaskCooldown, flaskStorage,  ref flaskCurrent);
        CheckCoolDownOf(skills.dash,         dashSkillRelatedImage,   dashText,   skills.dash.coolDown,             dashStorage,   ref dashCurrent);
        CheckCoolDownOf(skills.parry,        parrySkillRelatedImage,  parryText,  skills.parry.coolDown,            parryStorage,  ref parryCurrent);
        CheckCoolDownOf(skills.swordThrow,   swordSkillRelatedImage,  swordText,  skills.swordThrow.coolDown,       swordStorage,  ref swordCurrent);
        CheckCoolDownOf(skills.crystal,      crystalSkillRelatedImage, crystalText,  skills.crystal.coolDown,      crystalStorage, ref crystalCurrent);
        CheckCoolDownOf(skills.blackhole,    blackholeSkillRelatedImage, blackholeText, skills.blackhole.coolDown, blackholeStorage, ref blackholeCurrent);
    }


    #region Health UI

    /// <summary>
    /// The player always uses slot 0 of the player lists.
    /// </summary>
    private void IncreasePlayerHealthUI() => 
        IncreaseHealthUI(playerStats, playerRedCoroutine, playerWhiteCoroutine, playerSliderRed, playerSliderWhite, 0);

    private void DecreasePlayerHealthUI() => 
        DecreaseHealthUI(playerStats, playerRedCoroutine, playerWhiteCoroutine, playerSliderRed, playerSliderWhite, 0);

    /// <summary>
    /// Snaps both layers to the current health with no animation, stopping and clearing any running
    /// animation first so it can't overwrite the new values.
    /// </summary>
    public void SetPlayerHealthUI()
    {
        if (playerRedCoroutine[0] != null)
        {
            StopCoroutine(playerRedCoroutine[0]);
            playerRedCoroutine[0] = null;
        }

        if (playerWhiteCoroutine[0] != null)
        {
            StopCoroutine(playerWhiteCoroutine[0]);
            playerWhiteCoroutine[0] = null;
        }

        playerSliderWhite[0].maxValue = playerStats.maxHealth.GetValue();
        playerSliderRed[0].maxValue   = playerStats.maxHealth.GetValue();

        playerSliderWhite[0].value = playerStats.currentHealth;
        playerSliderRed[0].value   = playerStats.currentHealth;
    }

    /// <summary>
    /// Rebuilds the boss slot assignment: every slot is hidden and its stats and coroutine entries
    /// reset to null, then each enemy of type Boss takes the first hidden slot. Bosses beyond the
    /// number of slots get no bar.
    /// </summary>
    private void ArrangeBossHealthUI()
    {
        List<Enemy> bosses = EnemyManager.instance.currentEnemies;

        bossStats      .Clear();
        bossRedCoroutine.Clear();
        bossWhiteCoroutine.Clear();

        foreach (GameObject healthUI in bossHealth_UI)
        {
            healthUI.SetActive(false);
            bossStats.Add(null);
            bossRedCoroutine.Add(null);
            bossWhiteCoroutine.Add(null);
        }

        foreach (Enemy boss in bosses)
        {
            if (boss.enemyType != EnemyType.Boss) continue;

            for (int i = 0; i < bossHealth_UI.Count; i++)
            {
                if (!bossHealth_UI[i].activeSelf)
                {
                    // The enemy is also given its slot object, so the enemy's side holds a
                    // reference to the bar it uses.
                    bossStats[i] = boss.GetComponent<EnemyStats>();
                    bossStats[i].enemy.bossHealthBar = bossHealth_UI[i];

                    bossHealth_UI[i].GetComponentInChildren<TextMeshProUGUI>(true).text = bossStats[i].enemy.enemyName;
                    bossHealth_UI[i].SetActive(true);

                    // The lambdas capture the loop variable i; the break right after leaves i at
                    // this slot's index, so each boss's events keep updating its own bar.
                    bossStats[i].onHealthIncreased += () => IncreaseBossHealthUI(i);
                    bossStats[i].onHealthDecreased += () => DecreaseBossHealthUI(i);

                    IncreaseBossHealthUI(i);
                    break;
                }
            }
        }
    }

    private void IncreaseBossHealthUI(int index) =>
        IncreaseHealthUI(bossStats[index], bossRedCoroutine, bossWhiteCoroutine, bossSliderRed, bossSliderWhite, index);

    private void DecreaseBossHealthUI(int index) =>
        DecreaseHealthUI(bossStats[index], bossRedCoroutine, bossWhiteCoroutine, bossSliderRed, bossSliderWhite, index);


    /// <summary>
    /// On a heal the white layer jumps to the new health and the red layer catches up over time.
    /// Any running animation is stopped first, with its moving slider snapped to the other one, so
    /// two coroutines never drive the same bar. Skipped while the object is inactive, since
    /// StartCoroutine can't run there.
    /// </summary>
    private void IncreaseHealthUI(CharacterStats _entityStats, List<Coroutine> _redCoroutine, List<Coroutine> _whiteCoroutine, List<Slider> _sliderRed, List<Slider> _sliderWhite, int index)
    {
        if (gameObject.activeSelf == false)
            return;

        if (_redCoroutine[index] != null)
        {
            _sliderRed[index].value = _sliderWhite[index].value;
            StopCoroutine(_redCoroutine[index]);
        }

        if (_whiteCoroutine[index] != null)
        {
            _sliderWhite[index].value = _sliderRed[index].value;
            StopCoroutine(_whiteCoroutine[index]);
        }

        _sliderWhite[index].maxValue = _entityStats.maxHealth.GetValue();
        _sliderWhite[index].value    = _entityStats.currentHealth;

        _redCoroutine[index] = StartCoroutine(RedHealthBarMove(_sliderRed[index], _sliderWhite[index]));
    }

    /// <summary>
    /// Mathf.Lerp is fed the slider's current value each frame with t rising from 0 to 1 over 1.5
    /// seconds, so the bar eases in fast and then slows. With red 40 and white 100, the first frame
    /// (t 0) leaves 40 and later frames close the gap until the final line sets it exactly.
    /// </summary>
    private IEnumerator RedHealthBarMove(Slider _sliderRed, Slider _sliderWhite)
    {
        _sliderRed.maxValue = _sliderWhite.maxValue;

        float duration = 1.5f;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            _sliderRed.value = Mathf.Lerp(_sliderRed.value, _sliderWhite.value, elapsedTime / duration);
            // Unscaled time keeps the bar moving when the time scale is zero.
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        _sliderRed.value = _sliderWhite.value;
    }

    /// <summary>
    /// Mirror of IncreaseHealthUI for damage: the red layer drops at once to the new health and the
    /// white layer trails down to it, so the lost amount stays visible as white for up to 1.5
    /// seconds.
    /// </summary>
    private void DecreaseHealthUI(CharacterStats _entityStats, List<Coroutine> _redCoroutine, List<Coroutine> _whiteCoroutine, List<Slider> _sliderRed, List<Slider> _sliderWhite, int index)
    {
        if (gameObject.activeSelf == false)
            return;

        if (_whiteCoroutine[index] != null)
        {
            _sliderWhite[index].value = _sliderRed[index].value;
            StopCoroutine(_whiteCoroutine[index]);
        }

        if (_redCoroutine[index] != null)
        {
            _sliderRed[index].value = _sliderWhite[index].value;
            StopCoroutine(_redCoroutine[index]);
        }

        _sliderRed[index].maxValue = _entityStats.maxHealth.GetValue();
        _sliderRed[index].value    = _entityStats.currentHealth;

        _whiteCoroutine[index] = StartCoroutine(WhiteHealthBarMove(_sliderRed[index], _sliderWhite[index]));
    }

    /// <summary>
    /// Same easing as RedHealthBarMove with the roles swapped; the last line makes sure the white
    /// layer ends exactly on the red value.
    /// </summary>
    private IEnumerator WhiteHealthBarMove(Slider _redSlider, Slider _sliderWhite)
    {
        _sliderWhite.maxValue = _redSlider.maxValue;

        float duration = 1.5f;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            _sliderWhite.value = Mathf.Lerp(_sliderWhite.value, _redSlider.value, elapsedTime / duration);
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        _sliderWhite.value = _redSlider.value;
    }

    #endregion

    #region Skill UI

    /// <summary>
    /// Called on each use. With no charge ready it returns without changes. Otherwise it spends one
    /// and starts the overlay only when this use leaves exactly one charge missing; with more
    /// missing a cooldown is already running. Example: storage 3, current 3, a use gives current 2,
    /// difference 1, overlay set to 1; a second use gives current 1, difference 2, and the running
    /// cooldown is left alone.
    /// </summary>
    private void SetCoolDownIf(Image _image, TextMeshProUGUI _textMesh, int _storage, ref int _current)
    {
        if (_current > 0)
        {
            _current--;
            UpdateTextMesh(_textMesh, _current);
        }
        else
            return;

        if (_storage - _current > 1) return;

        if (_image.fillAmount <= 0)
            _image.fillAmount = 1;
    }

    /// <summary>
    /// Polled every frame. Locked slots (storage 0) are ignored and a full slot clears its overlay.
    /// While the overlay is above 0 it shows the timer as a fraction of the skill's cooldown; once
    /// it reads 0 a charge is granted. For the lightning sword, InitStorage makes current equal -1,
    /// so the first branch returns and this class changes the overlay only through
    /// SetSwordSkillRelatedImageOne and Zero.
    /// </summary>
    private void CheckCoolDownOf(Skill _skill, Image _image, TextMeshProUGUI _textMesh, float _cooldown, int _storage, ref int _current)
    {
        if (_storage == 0) return;

        if (_storage == _current)
        {
            if (_image.fillAmount != 0 && _storage != -1)
                _image.fillAmount = 0;
            return;
        }
        else if (_image.fillAmount > 0)
        {
            _image.fillAmount = _skill.coolDownTimer / _skill.coolDown;
            return;
        }
        else
        {
            CooldownFinished(_image, _textMesh, _storage, ref _current);
        }
    }

    /// <summary>
    /// Same flow as the Skill overload, with the fill taken from the player's flask timer divided
    /// by the inventory's flask cooldown.
    /// </summary>
    private void CheckCoolDownOf(Player _player, Image _image, TextMeshProUGUI _textMesh, float _cooldown, int _storage, ref int _current)
    {
        if (_storage == 0) return;

        if (_storage == _current)
        {
            if (_image.fillAmount != 0 && _storage != -1)
                _image.fillAmount = 0;
            return;
        }
        else if (_image.fillAmount > 0)
        {
            _image.fillAmount = _player.flaskCooldownTimer / Inventory.instance.flaskCooldown;
            return;
        }
        else
        {
            CooldownFinished(_image, _textMesh, _storage, ref _current);
        }
    }

    /// <summary>
    /// Grants one charge and, if the slot is still not full, sets the overlay back to 1 so the next
    /// charge's cooldown is shown. With storage 3 and current 1, current becomes 2 and the overlay
    /// restarts; at current 3 it stays at 0.
    /// </summary>
    private void CooldownFinished(Image _image, TextMeshProUGUI _textMesh, int _storage, ref int _current)
    {
        _current++;
        UpdateTextMesh(_textMesh, _current);
        if (_current < _storage)
            _image.fillAmount = 1;
    }

    /// <summary>
    /// Public entry that resets the crystal skill's coolDownTimerTemp to its full cooldown before
    /// granting a crystal charge.
    /// </summary>
    public void CrystalCooldownFinished()
    {
        skills.crystal.coolDownTimerTemp = skills.crystal.coolDown;
        CooldownFinished(crystalSkillRelatedImage, crystalText, crystalStorage, ref crystalCurrent);
    }

    #endregion

    #region Skill UI-related

    /// <summary>
    /// Sets the sprite on the slot image and on the Image of its parent transform; the parent must
    /// carry an Image component.
    /// </summary>
    private void Unlock(Image _skillImage, Sprite _targetImage)
    {
        _skillImage.sprite = _targetImage;
        _skillImage.transform.parent.GetComponent<Image>().sprite = _targetImage;
    }

    private void InitSkill(Image _skillImage, Sprite _targetImage)
    {
        _skillImage.sprite = _targetImage;
        _skillImage.transform.parent.GetComponent<Image>().sprite = _targetImage;
    }

    /// <summary>
    /// Clamps current into the capacity and sets the overlay to match. A locked slot (storage 0) is
    /// fully covered. A slot below capacity starts a cooldown if none is shown. Example: storage 3,
    /// current 1 with overlay 0 sets the overlay to 1; current 5 with storage 3 becomes 3.
    /// </summary>
    private void InitStorage(Image _skillImage, TextMeshProUGUI _textMesh, int _storage, ref int _current)
    {
        if (_current >= _storage)
        {
            _current = _storage;
            if (_storage == 0)
                _skillImage.fillAmount = 1;
        }
        else
        {
            if (_skillImage.fillAmount == 0)
                _skillImage.fillAmount = 1;
        }

        UpdateTextMesh(_textMesh, _current);
    }

    /// <summary>
    /// Each Adjust method first resets its slot to the empty sprite and zero capacity, so a skill
    /// that is no longer unlocked ends up locked.
    /// </summary>
    private void AdjustFlaskSkill()
    {
        InitSkill(flaskSkillRelatedImage, emptySkillImage);
        flaskStorage = 0;
        if (PlayerManager.instance.player.isEquippedFlask)
        {
            Unlock(flaskSkillRelatedImage, flaskSkillImage);
            flaskStorage = 1;
        }
        InitStorage(flaskSkillRelatedImage, flaskText, flaskStorage, ref flaskCurrent);
    }

    private void AdjustDashSkill()
    {
        InitSkill(dashSkillRelatedImage, emptySkillImage);
        dashStorage = 0;
        // Branches are checked in order and only the first unlocked one is used; the upgrades of
        // the sword-time and clone branches replace the icon but keep capacity 1.
        if (skills.dash.unlockButtonOfSwordTime.unlocked)
        {
            if (skills.swordTime.unlockButtonOfFragile.unlocked)
                Unlock(dashSkillRelatedImage, skills.swordTime.unlockButtonOfFragile.GetSkillImage().sprite);
            else
                Unlock(dashSkillRelatedImage, skills.dash.unlockButtonOfSwordTime.GetSkillImage().sprite);
            dashStorage = 1;
        }
        else if (skills.dash.unlockButtonOfClone.unlocked)
        {
            if (skills.clone.unlockedButtonOfMentalPower.unlocked)
                Unlock(dashSkillRelatedImage, skills.clone.unlockedButtonOfMentalPower.GetSkillImage().sprite);
            else
                Unlock(dashSkillRelatedImage, skills.dash.unlockButtonOfClone.GetSkillImage().sprite);
            dashStorage = 1;
        }
        else if (skills.dash.unlockButtonOfRegular.unlocked)
        {
            Unlock(dashSkillRelatedImage, skills.dash.unlockButtonOfRegular.GetSkillImage().sprite);
            dashStorage = 1;
        }

        InitStorage(dashSkillRelatedImage, dashText, dashStorage, ref dashCurrent);
    }

    private void AdjustParrySkill()
    {
        InitSkill(parrySkillRelatedImage, emptySkillImage);
        parryStorage = 0;
        // Checked from Royal down to Wooden, so the first unlocked tier in that order sets the
        // icon.
        if (skills.parry.unlockButtonOfRoyal.unlocked)
        {
            Unlock(parrySkillRelatedImage, skills.parry.unlockButtonOfRoyal.GetSkillImage().sprite);
            parryStorage = 1;
        }
        else if (skills.parry.unlockButtonOfDurable.unlocked)
        {
            Unlock(parrySkillRelatedImage, skills.parry.unlockButtonOfDurable.GetSkillImage().sprite);
            parryStorage = 1;
        }
        else if (skills.parry.unlockButtonOfWooden.unlocked)
        {
            Unlock(parrySkillRelatedImage, skills.parry.unlockButtonOfWooden.GetSkillImage().sprite);
            parryStorage = 1;
        }
        InitStorage(parrySkillRelatedImage, parryText, parryStorage, ref parryCurrent);
    }

    private void AdjustSwordSkill()
    {
        InitSkill(swordSkillRelatedImage, emptySkillImage);
        swordStorage = 0;
        if (skills.swordThrow.unlockButtonOfInfSword.unlocked)
        {
            Unlock(swordSkillRelatedImage, skills.swordThrow.unlockButtonOfInfSword.GetSkillImage().sprite);
            swordStorage = 1;
        }
        else if (skills.swordThrow.unlockButtonOfLightingSword.unlocked)
        {
            Unlock(swordSkillRelatedImage, skills.swordThrow.unlockButtonOfLightingSword.GetSkillImage().sprite);
            // The lightning sword gets capacity -1, which makes InitStorage set the charge count
            // to -1 so the slot shows no number and the polling check skips its overlay.
            swordStorage = -1;
        }
        else if (skills.swordThrow.unlockButtonOfBounceSword.unlocked)
        {
            Unlock(swordSkillRelatedImage, skills.swordThrow.unlockButtonOfBounceSword.GetSkillImage().sprite);
            swordStorage = 1;
        }
        InitStorage(swordSkillRelatedImage, swordText, swordStorage, ref swordCurrent);
    }

    private void AdjustCrystalSkill()
    {
        InitSkill(crystalSkillRelatedImage, emptySkillImage);
        crystalStorage = 0;
        if (skills.crystal.unlockButtonOfFrozen.unlocked)
        {
            Unlock(crystalSkillRelatedImage, skills.crystal.unlockButtonOfFrozen.GetSkillImage().sprite);
            crystalStorage = 1;
        }
        else if (skills.crystal.unlockButtonOfThundered.unlocked)
        {
            Unlock(crystalSkillRelatedImage, skills.crystal.unlockButtonOfThundered.GetSkillImage().sprite);
            crystalStorage = 1;
        }
        else if (skills.crystal.unlockButtonOfFired.unlocked)
        {
            Unlock(crystalSkillRelatedImage, skills.crystal.unlockButtonOfFired.GetSkillImage().sprite);
            crystalStorage = 1;
        }
        // These capacity upgrades are checked after the element branches and override them, with
        // Ancient last so it wins: Pure alone gives 2 charges, Ancient gives 3, even if no element
        // is unlocked.
        if (skills.crystal.unlockButtonOfPureCrystal.unlocked)
            crystalStorage = 2;
        if (skills.crystal.unlockButtonOfAncientCrystal.unlocked)
            crystalStorage = 3;

        // Charges are taken from the crystal skill's currentIndex plus one, so index 0 means one
        // charge ready before InitStorage clamps it.
        crystalCurrent = skills.crystal.currentIndex + 1;
        InitStorage(crystalSkillRelatedImage, crystalText, crystalStorage, ref crystalCurrent);
    }

    private void AdjustBlackhole()
    {
        InitSkill(blackholeSkillRelatedImage, emptySkillImage);
        blackholeStorage = 0;
        if (skills.blackhole.unlockButtonOfBlackhole.unlocked)
        {
            Unlock(blackholeSkillRelatedImage, skills.blackhole.unlockButtonOfBlackhole.GetSkillImage().sprite);
            blackholeStorage = 1;
        }
        InitStorage(blackholeSkillRelatedImage, blackholeText, blackholeStorage, ref blackholeCurrent);
    }


    /// <summary>
    /// Public setters for the sword overlay, the only way this class changes it while the sword's
    /// capacity is -1.
    /// </summary>
    public void SetSwordSkillRelatedImageOne()  => swordSkillRelatedImage.fillAmount = 1;
    public void SetSwordSkillRelatedImageZero() => swordSkillRelatedImage.fillAmount = 0;

    /// <summary>
    /// These setters overwrite the charge count and its text but leave capacity and overlay
    /// unchanged.
    /// </summary>
    public void SetDashCurrentStorage(int _current)
    {
        dashCurrent = _current;
        UpdateTextMesh(dashText, dashCurrent);
    }

    public void SetSwordCurrentStorage(int _current)
    {
        swordCurrent = _current;
        UpdateTextMesh(swordText, swordCurrent);
    }

    public void SetCrystalCurrentStorage(int _current)
    {
        crystalCurrent = _current;
        UpdateTextMesh(crystalText, crystalCurrent);
    }

    /// <summary>
    /// Zero or negative counts show empty text, so locked slots and the -1 sword show no number.
    /// </summary>
    private void UpdateTextMesh(TextMeshProUGUI _textMesh, int _current)
    {
        if (_current > 0)
            _textMesh.text = _current.ToString();
        else
            _textMesh.text = "";
    }

    #endregion

    #region Soul amount UI

    /// <summary>
    /// Restarting replaces any running count-up; the new one begins from lastTimeSoulAmount, which
    /// is the target of the interrupted animation rather than the number on screen.
    /// </summary>
    private void UpdateSoulAmount()
    {
        if (soulAmountCoroutine != null)
        {
            StopCoroutine(soulAmountCoroutine);
        }

        soulAmountCoroutine = StartCoroutine(SoulAmountChanged(PlayerManager.instance.soulAmount));
    }

    /// <summary>
    /// Eases the shown number from the last target to the new amount over 1.75 seconds, rounding
    /// each frame and writing the exact amount at the end. Example: from 100 to 200, the first
    /// frame (t 0) shows 100, and the text then climbs toward 200. It uses scaled time, so unlike
    /// the health bars it stops when the time scale is zero.
    /// </summary>
    private IEnumerator SoulAmountChanged(int _finalSoulAmount)
    {
        float currentSoulAmount = lastTimeSoulAmount;

        lastTimeSoulAmount = _finalSoulAmount;

        float duration = 1.75f;
        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            currentSoulAmount = Mathf.Lerp(currentSoulAmount, _finalSoulAmount, elapsedTime / duration);
            soulAmountText.text = Mathf.RoundToInt(currentSoulAmount).ToString();
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        soulAmountText.text = _finalSoulAmount.ToString();
    }

    #endregion

    #region Key Text Update

    /// <summary>
    /// Reads the current bindings from the options UI, which raises updateSkillKeyMap to call this
    /// again after changes.
    /// </summary>
    public void UpdateSkillKeyText()
    {
        Options_UI options = UI.instance.GetOptionsUI();
        // Removes each bracketed prefix followed by a slash, so a binding path such as
        // "<Keyboard>/e" becomes "E" and is shown as "[ E ]". Every match is removed, not only a
        // leading one.
        const string controlSchemePrefix = "<[^>]+>/";

        flaskKeyText.text      = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.flaskUseKey,      controlSchemePrefix, "").ToUpper() + " ]";
        dashKeyText.text       = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.dashSkillKey,     controlSchemePrefix, "").ToUpper() + " ]";
        parryKeyText.text      = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.parrySkillKey,    controlSchemePrefix, "").ToUpper() + " ]";
        swordKeyText.text      = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.swordThrowSkillKey, controlSchemePrefix, "").ToUpper() + " ]";
        crystalKeyText.text    = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.crystalSkillKey,   controlSchemePrefix, "").ToUpper() + " ]";
        blackholeKeyText.text  = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.blackholeSkillKey, controlSchemePrefix, "").ToUpper() + " ]";
    }

    /// <summary>
    /// Same formatting as UpdateSkillKeyText for the menu shortcuts, rerun through the options UI's
    /// updateUIKeyMap event.
    /// </summary>
    public void UpdateUIKeyText()
    {
        Options_UI options = UI.instance.GetOptionsUI();
        const string controlSchemePrefix = "<[^>]+>/";

        characterUIKeyText.text       = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.characterUIKey,       controlSchemePrefix, "").ToUpper() + " ]";
        craftUIKeyText.text           = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.craftUIKey,           controlSchemePrefix, "").ToUpper() + " ]";
        skillTreeUIKeyText.text       = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.skillTreeUIKey,       controlSchemePrefix, "").ToUpper() + " ]";
        enemyCollectionUIKeyText.text = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.enemyCollectionUIKey, controlSchemePrefix, "").ToUpper() + " ]";
        optionsUIKeyText.text         = "[ " + System.Text.RegularExpressions.Regex.Replace(options.keyBindings.optionsUIKey,         controlSchemePrefix, "").ToUpper() + " ]";
    }

    #endregion
}
