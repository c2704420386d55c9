/*
 * Draws a connector line between two skill slots, fully opaque when both are unlocked and at 0.25
 * alpha otherwise. While enabled it listens to the target slot's locked and unlocked click events
 * and fades the line in or out. The fades use unscaled time, so they still animate while the game
 * is paused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SkillLine_UI_Controller : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private SkillTreeSlot_UI originSkillSlot;
    [SerializeField] private SkillTreeSlot_UI targetSkillSlot;

    private void Start()
    {
    }

    private void OnEnable()
    {
        targetSkillSlot.onClickWhenLocked += StartFadeInCoroutine;
        targetSkillSlot.onClickWhenUnlocked += StartFadeOutCoroutine;

        // 使得内部父组件和子组件的skillTreeSlot显示不同，则只显示不对应，特判即可
        if (originSkillSlot.unlocked && targetSkillSlot.unlocked)
        {
            image.color = new(1, 1, 1, 1);
        }
        else
        {
            image.color = new(1, 1, 1, 0.25f);
        }
    }

    private void OnDisable()
    {
        targetSkillSlot.onClickWhenLocked -= StartFadeInCoroutine;
        targetSkillSlot.onClickWhenUnlocked -= StartFadeOutCoroutine;

        // Only a locked target resets the line to dim; an unlocked target keeps whatever alpha the
        // line already had.
        if (!targetSkillSlot.unlocked)
        {
            image.color = new(1, 1, 1, 0.25f);
        }
    }

    private void OnValidate()
    {
        gameObject.name = "Skill Line";
    }

    /// <summary>
    /// Fades in only if both ends report unlocked at the moment the event fires.
    /// </summary>
    private void StartFadeInCoroutine()
    {
        if (originSkillSlot.unlocked && targetSkillSlot.unlocked)
        {
            StartCoroutine(FadeInCoroutine());
        }
    }

    /// <summary>
    /// Fades out only if the origin is unlocked and the target is not at the moment the event
    /// fires.
    /// </summary>
    private void StartFadeOutCoroutine()
    {
        if (originSkillSlot.unlocked && !targetSkillSlot.unlocked)
        {
            StartCoroutine(FadeOutCoroutine());
        }
    }

    private IEnumerator FadeInCoroutine()
    {
        float currentColorAlpha = 0.25f;

        // At 60 fps alpha grows by about 0.0167 per frame, so going from 0.25 to 0.99 takes
        // roughly 45 frames, about 0.74 s; the line after the loop snaps alpha to exactly 1.
        while (currentColorAlpha < 0.99f)
        {
            currentColorAlpha += Time.unscaledDeltaTime;

            yield return null;

            image.color = new(1, 1, 1, currentColorAlpha);
        }

        image.color = new(1, 1, 1, 1);
    }

    private IEnumerator FadeOutCoroutine()
    {
        float currentColorAlpha = 1;

        while (currentColorAlpha > 0.25f)
        {
            currentColorAlpha -= Time.unscaledDeltaTime;

            yield return null;

            image.color = new(1, 1, 1, currentColorAlpha);
        }

        image.color = new(1, 1, 1, 0.25f);
    }
}
