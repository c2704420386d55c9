/*
 * Drives a health bar that sits under an entity: two stacked sliders show health, with one
 * snapping to the new value and the other catching up over one second, plus a row of slots showing
 * icons for active status effects. Awake caches the parent entity, stats and the two child
 * sliders. Start subscribes to the flip, health and status events and draws the first state, and
 * OnDestroy removes the same handlers. Health increases snap white and animate red, while
 * decreases snap red and animate white. Each status event adds or removes a sprite in
 * currentElements, and the slots are then redrawn from that list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HealthBar_UI : MonoBehaviour
{
    #region Variables declaration
    /// <summary>
    /// The first OnEnable runs before Start, which already calls UpdateHealthUI. Skipping it stops
    /// a second flip that would rotate the bar 360 degrees and undo the facing.
    /// </summary>
    private bool isFirstEnable = true;

    private Entity entity;
    private CharacterStats stats;
    private RectTransform rectTransform;
    [Header("Health related")]
    private Slider sliderWhite;
    private Coroutine whiteCoroutine;
    private Slider sliderRed;
    private Coroutine redCoroutine;

    [Header("Elements related")]
    [SerializeField] private List<ElementsPresentSlot_UI> elementsPresentSlots;
    [SerializeField] private List<Sprite> statsSprites;
    [SerializeField] private List<Sprite> currentElements = new List<Sprite> { };
    #endregion

    private void Awake()
    {
        entity = GetComponentInParent<Entity>();
        stats = GetComponentInParent<CharacterStats>();
        rectTransform = GetComponent<RectTransform>();
        // Sliders come back in hierarchy order, so the first child slider becomes white and the
        // second red. Fewer than two throws here.
        var sliders = GetComponentsInChildren<Slider>();
        sliderWhite = sliders[0];
        sliderRed = sliders[1];
    }

    private void OnEnable()
    {
        if (isFirstEnable)
        {
            isFirstEnable = false;
            return;
        }

        // While the object is inactive, health handlers return early, so the bar is redrawn when
        // it comes back.
        UpdateHealthUI();
    }

    private void Start()
    {
        entity.onFLipped += FlipUI;
        stats.onHealthIncreased += IncreaseHealthUI;
        stats.onHealthDecreased += DecreaseHealthUI;
        // A max-health change goes through the increase path, so the white slider takes the new
        // maximum at once.
        stats.maxHealth.onValueChanged += IncreaseHealthUI;
        stats.onFrozen += ShowFrozenImage;
        stats.outFrozen += HideFrozenImage;
        stats.onThundered += ShowThunderedImage;
        stats.outThundered += HideThunderedImage;
        stats.onFired += ShowFiredImage;
        stats.outFired += HideFiredImage;
        stats.onMelted += ShowMeltImage;
        stats.outMelted += HideMeltImage;
        stats.onSuperconducted += ShowSuperconductivityImage;
        stats.outSuperconducted += HideSuperconductivityImage;
        stats.onOverloaded += ShowOverloadImage;
        stats.outOverloaded += HideOverloadImage;

        UpdateHealthUI();
        elementsPresentSlots = GetComponentsInChildren<ElementsPresentSlot_UI>().ToList();
        UpdateElementsSlots();
    }

    void OnDestroy()
    {
        entity.onFLipped -= FlipUI;
        stats.onHealthIncreased -= IncreaseHealthUI;
        stats.onHealthDecreased -= DecreaseHealthUI;
        stats.maxHealth.onValueChanged -= IncreaseHealthUI;
        stats.onFrozen -= ShowFrozenImage;
        stats.outFrozen -= HideFrozenImage;
        stats.onThundered -= ShowThunderedImage;
        stats.outThundered -= HideThunderedImage;
        stats.onFired -= ShowFiredImage;
        stats.outFired -= HideFiredImage;
        stats.onMelted -= ShowMeltImage;
        stats.outMelted -= HideMeltImage;
        stats.onSuperconducted -= ShowSuperconductivityImage;
        stats.outSuperconducted -= HideSuperconductivityImage;
        stats.onOverloaded -= ShowOverloadImage;
        stats.outOverloaded -= HideOverloadImage;
    }


    #region health UI
    private void UpdateHealthUI()
    {
        IncreaseHealthUI();

        if (entity.facingRight < 0)
        {
            FlipUI();
        }
    }

    private void IncreaseHealthUI()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        // The coroutine handles are never cleared, so these branches also run after an animation
        // has finished. By then the two values already match, so the copy changes nothing.
        if (redCoroutine != null)
        {
            sliderRed.value = sliderWhite.value;
            StopCoroutine(redCoroutine);
        }

        if (whiteCoroutine != null)
        {
            sliderWhite.value = sliderRed.value;
            StopCoroutine(whiteCoroutine);
        }

        // The white slider snaps to the new health, and the red slider then eases up to it.
        sliderWhite.maxValue = stats.maxHealth.GetValue();
        sliderWhite.value = stats.currentHealth;
        redCoroutine = StartCoroutine(RedHealthBarMove());
    }

    IEnumerator RedHealthBarMove()
    {
        sliderRed.maxValue = sliderWhite.maxValue;

        float duration = 1f;
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            // Each frame lerps from the current value rather than the start value, so the motion
            // eases out. For example, at elapsed 0.5 the bar covers half of what remains.
            sliderRed.value = Mathf.Lerp(sliderRed.value, sliderWhite.value, elapsedTime / duration);
            // Unscaled time keeps the bar moving while the time scale is 0.
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        // The loop can exit just short of the target, so this snaps to it exactly.
        sliderRed.value = sliderWhite.value;
    }


    private void DecreaseHealthUI()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        if (whiteCoroutine != null)
        {
            sliderWhite.value = sliderRed.value;
            StopCoroutine(whiteCoroutine);
        }

        if (redCoroutine != null)
        {
            sliderRed.value = sliderWhite.value;
            StopCoroutine(redCoroutine);
        }

        // Mirror of the increase path: the red slider drops at once, and the white slider trails
        // down to it.
        sliderRed.maxValue = stats.maxHealth.GetValue();
        sliderRed.value = stats.currentHealth;
        whiteCoroutine = StartCoroutine(WhiteHealthBarMove());
    }

    IEnumerator WhiteHealthBarMove()
    {
        sliderWhite.maxValue = sliderRed.maxValue;

        float duration = 1f;
        float elapsedTime = 0f;
        while (elapsedTime < duration)
        {
            sliderWhite.value = Mathf.Lerp(sliderWhite.value, sliderRed.value, elapsedTime / duration);
            elapsedTime += Time.unscaledDeltaTime;
            yield return null;
        }

        sliderWhite.value = sliderRed.value;
    }

    /// <summary>
    /// A 180-degree Y rotation that cancels out when applied twice.
    /// </summary>
    public void FlipUI() => rectTransform.Rotate(0, 180, 0);

    /// <summary>
    /// Sets both sliders straight to current health and cancels any running trail animation, so no
    /// easing is shown.
    /// </summary>
    public void SetPlayerHealthUI()
    {
        StopAllCoroutines();

        sliderWhite.maxValue = stats.maxHealth.GetValue();
        sliderRed.maxValue = stats.maxHealth.GetValue();
        sliderWhite.value = stats.currentHealth;
        sliderRed.value = stats.currentHealth;
    }
    #endregion


    #region Status Image UI
    /// <summary>
    /// Clears every slot, then fills the first slots in the order the effects arrived. More active
    /// effects than slots would index past the list.
    /// </summary>
    public void UpdateElementsSlots()
    {
        foreach (ElementsPresentSlot_UI slot in elementsPresentSlots)
        {
            slot.CleanUpSlot();
        }

        for (int i = 0; i < currentElements.Count; i++)
        {
            elementsPresentSlots[i].UpdateSlot(currentElements[i]);
        }
    }

    /// <summary>
    /// Each statsSprites index stands for one effect: 0 frozen, 1 thundered, 2 fired, 3 melted, 4
    /// superconducted, 5 overloaded. The Contains check keeps one icon per effect if the event
    /// repeats.
    /// </summary>
    public void ShowFrozenImage()
    {
        if (!currentElements.Contains(statsSprites[0]))
        {
            currentElements.Add(statsSprites[0]);
        }

        UpdateElementsSlots();
    }

    public void HideFrozenImage()
    {
        // Removing a sprite that is not in the list does nothing, so a hide event without a
        // matching show is harmless.
        currentElements.Remove(statsSprites[0]);
        UpdateElementsSlots();
    }

    public void ShowThunderedImage()
    {
        if (!currentElements.Contains(statsSprites[1]))
        {
            currentElements.Add(statsSprites[1]);
        }

        UpdateElementsSlots();
    }

    public void HideThunderedImage()
    {
        currentElements.Remove(statsSprites[1]);
        UpdateElementsSlots();
    }

    public void ShowFiredImage()
    {
        if (!currentElements.Contains(statsSprites[2]))
        {
            currentElements.Add(statsSprites[2]);
        }

        UpdateElementsSlots();
    }

    public void HideFiredImage()
    {
        currentElements.Remove(statsSprites[2]);
        UpdateElementsSlots();
    }

    public void ShowMeltImage()
    {
        if (!currentElements.Contains(statsSprites[3]))
        {
            currentElements.Add(statsSprites[3]);
        }

        UpdateElementsSlots();
    }

    public void HideMeltImage()
    {
        currentElements.Remove(statsSprites[3]);
        UpdateElementsSlots();
    }

    public void ShowSuperconductivityImage()
    {
        if (!currentElements.Contains(statsSprites[4]))
        {
            currentElements.Add(statsSprites[4]);
        }

        UpdateElementsSlots();
    }

    public void HideSuperconductivityImage()
    {
        currentElements.Remove(statsSprites[4]);
        UpdateElementsSlots();
    }

    public void ShowOverloadImage()
    {
        if (!currentElements.Contains(statsSprites[5]))
        {
            currentElements.Add(statsSprites[5]);
        }

        UpdateElementsSlots();
    }

    public void HideOverloadImage()
    {
        currentElements.Remove(statsSprites[5]);
        UpdateElementsSlots();
    }


    #endregion
}
