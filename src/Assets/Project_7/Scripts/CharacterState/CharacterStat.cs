/*
 * Holds one character's combat stats and health, works out the damage it deals to another
 * CharacterStats, and runs an elemental ailment system. An attack starts at
 * ConductControlAndDamage on the attacker. ApplyDamage rolls the target's avoidance, the
 * attacker's crit, and the target's defense or resistance into a whole number. The target's entity
 * then receives the control effect, and TakeDamge subtracts the health and may call Revive or
 * Death. Frozen, thunder and fire ailments combine into melt, superconductivity and overload
 * reactions, which change stats and deal extra damage with NaturalManager's naturalStats as the
 * attacker. Timed buffs are coroutines that add a modifier or multiplier to a Stat and later
 * remove it.
 */
using System;
using System.Collections;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterStats : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the same GameObject. The control, ailment and removal methods all read it,
    /// so they need Start to have run first.
    /// </summary>
    public Entity entity { get; private set; }
    /// <summary>
    /// Subtraction in DecreaseHealthBy is not clamped, so this can drop below zero before TakeDamge
    /// checks it.
    /// </summary>
    public int currentHealth;
    public DamageKind damageKind;

    [Header("Major Stats info")]
    public Stat damage;
    public Stat maxHealth;
    public Stat defense;
    public Stat magicResistance;
    public Stat criticalChance;
    public Stat criticalPower;
    public Stat physicalDamageReduction;
    public Stat magicalDamageReduction;
    public Stat physicsDamageIncrease;
    public Stat magicDamageIncrease;
    public Stat physicsAvoidance;
    public Stat magicAvoidance;
    public Stat fragility;
    public Stat elementalMastery;

    [Header("States")]
    public int restReviveTimes;
    /// <summary>
    /// While true, TakeDamge returns before any health change, so revive and death checks are
    /// skipped too.
    /// </summary>
    public bool invincibleState;
    public bool isDead;

    [Header("Frozen info")]
    public bool canFrozen;
    public bool isFrozen;
    public float restFrozenDurationLeft;
    public Action onFrozen;
    public Action outFrozen;

    [Header("Thunder info")]
    public bool canThundered;
    public bool isThundered;
    /// <summary>
    /// ThunderedEffect adds its damage multiplier only while this is zero or below. Re-applying
    /// thunder while it is active refreshes the timer without stacking the multiplier.
    /// RemoveThunderedAilment sets it to -0.5 so the next thunder adds the multiplier again.
    /// </summary>
    public float restThunderedDurationLeft;
    public Action onThundered;
    public Action outThundered;

    [Header("Fire info")]
    public bool canFired;
    public bool isFired;
    public float restFiredDurationLeft;
    public Action onFired;
    public Action outFired;

    [Header("Melt info")]
    public bool isMelted;
    /// <summary>
    /// Works like the thunder timer for the magic resistance multiplier. RemoveMeltEffect sets it
    /// to -1.
    /// </summary>
    public float restMeltStateDuration;
    public Action onMelted;
    public Action outMelted;

    [Header("Superconductivity info")]
    public bool isSuperconducted;
    public float restSuperconductivityStateDuration;
    public Action onSuperconducted;
    public Action outSuperconducted;

    [Header("Overload info")] 
    public bool isOverloaded;
    public float restOverloadStateDuration;
    public Action onOverloaded;
    public Action outOverloaded;

    [Header("Miss text info")]
    public GameObject missText;

    /// <summary>
    /// Captured from the NaturalManager singleton in Start. It supplies every ailment's duration,
    /// damage kind and rate, and the naturalStats that act as the attacker for ailment damage.
    /// </summary>
    private NaturalManager nature;


    #region 针对一些关键事件的委派
    public Action onHealthIncreased;
    public Action onHealthDecreased;
    public Action onCancelAilments;
    #endregion

    protected virtual void Awake()
    {
        // Health starts at the max health value before any subclass Start changes stats.
        // EnemyStats sets it again after level scaling.
        currentHealth = maxHealth.GetValue();
    }

    protected virtual void Start()
    {
        entity = GetComponent<Entity>();
        nature = NaturalManager.instance;
        canFrozen = true;
        canThundered = true;
        canFired = true;

        // Each Stat is tagged with the StatType that GetStat2Modify maps back to this same field.
        damage.statType = StatType.Damage;
        maxHealth.statType = StatType.MaxHealth;
        defense.statType = StatType.Defense;
        magicResistance.statType = StatType.MagicResistance;
        criticalChance.statType = StatType.CriticalChance;
        criticalPower.statType = StatType.CriticalPower;
        physicalDamageReduction.statType = StatType.PhysicalDamageReduction;
        magicalDamageReduction.statType = StatType.MagicalDamageReduction;
        physicsDamageIncrease.statType = StatType.PhysicsDamageIncrease;
        magicDamageIncrease.statType = StatType.MagicDamageIncrease;
        physicsAvoidance.statType = StatType.PhysicsAvoidance;
        magicAvoidance.statType = StatType.MagicAvoidance;
        fragility.statType = StatType.Fragility;
        elementalMastery.statType = StatType.ElementalMastery;
    }

    #region 关于暴击、闪避、抗性、伤害类型防御的计算
    /// <summary>
    /// Called on the attacker with _stats as the target, and returns true on a miss. On a miss the
    /// target shows miss text, and control is still applied, but only for the Frozen, Thunder and
    /// Fired types. On a hit, control of any type is applied and then the damage. Control is
    /// anchored at the attacker's own transform when _transform is null.
    /// </summary>
    public bool ConductControlAndDamage(CharacterStats _stats, DamageKind _damageKind, float _skillMultiplier, DamageType _damageType, Transform _transform = null, Transform _pastTransform = null)
    {
        int damageTakenModify = 0;
        // The ref overload only computes the damage: the rounded value comes back in
        // damageTakenModify, and the miss flag is returned.
        bool isMissed = ApplyDamage(ref damageTakenModify, _stats, _damageKind, _skillMultiplier);

        if (isMissed)
        {
            _stats.ShowMissInfo();
            if (_damageType == DamageType.Frozen || _damageType == DamageType.Thunder || _damageType == DamageType.Fired)
            {
                _stats.entity.AbstructControl(_damageType, _transform == null ? transform : _transform, _pastTransform);
            }
            return isMissed;
        }

        // The control effect goes in before health is lowered. The target is therefore controlled
        // even if this hit kills it.
        _stats.entity.AbstructControl(_damageType, _transform == null ? transform : _transform, _pastTransform);
        _stats.TakeDamge(damageTakenModify);

        return isMissed;
    }

    protected virtual void ShowMissInfo()
    {
        
    }

    /// <summary>
    /// A miss yields 0. DamageKind values other than Physics, Magic and Truth skip every
    /// calculation and use the raw damage stat. Fragility scales the result as a percent: fragility
    /// 50 turns 40 into 60.
    /// </summary>
    protected virtual bool ApplyDamage(ref int _takeDamage, CharacterStats _targetStats, DamageKind _damageKind, float _skillMultiplier)
    {
        float totalDamage = damage.GetValue();
        bool isMissed = false;

        if (_damageKind == DamageKind.Physics)
        {
            totalDamage = PhysicsCalculate(_targetStats, _skillMultiplier, totalDamage, ref isMissed);
        }
        else if (_damageKind == DamageKind.Magic)
        {
            totalDamage = MagicCalculate(_targetStats, _skillMultiplier, totalDamage, ref isMissed);
        }
        else if (_damageKind == DamageKind.Truth)
        {
            totalDamage = TruthCalculate(_skillMultiplier, totalDamage);
        }
        if (!isMissed)
        {
            totalDamage *= (1 + _targetStats.fragility.GetValue() / 100f);
        }
        // Ceiling rounds up, so any positive fraction becomes at least 1. For example, 0.2 becomes
        // 1.
        _takeDamage = (int)Math.Ceiling(totalDamage);

        return isMissed;
    }

    /// <summary>
    /// Same calculation as the ref overload, but the result goes straight to the target's
    /// TakeDamge, even when missed (then it is 0). The ailment effects call this on naturalStats
    /// with this object as the target.
    /// </summary>
    protected virtual void ApplyDamage(CharacterStats _targetStats, DamageKind _damageKind, float _skillMultiplier)
    {
        float totalDamage = damage.GetValue();
        bool isMissed = false;

        if (_damageKind == DamageKind.Physics)
        {
            totalDamage = PhysicsCalculate(_targetStats, _skillMultiplier, totalDamage, ref isMissed);
        }
        else if (_damageKind == DamageKind.Magic)
        {
            totalDamage = MagicCalculate(_targetStats, _skillMultiplier, totalDamage, ref isMissed);
        }
        else if (_damageKind == DamageKind.Truth)
        {
            totalDamage = TruthCalculate(_skillMultiplier, totalDamage);
        }
        if (!isMissed)
        {
            totalDamage *= (1 + _targetStats.fragility.GetValue() / 100f);
        }
        _targetStats.TakeDamge((int)Math.Ceiling(totalDamage));
    }

    /// <summary>
    /// Truth damage ignores avoidance, crits, defense, resistance and the damage increase stats.
    /// Only the skill multiplier applies: 80 × 1.5 = 120.
    /// </summary>
    private static float TruthCalculate(float _skillMultiplier, float totalDamage)
    {
        totalDamage *= _skillMultiplier;
        return totalDamage;
    }

    private float MagicCalculate(CharacterStats _targetStats, float _skillMultiplier, float totalDamage, ref bool _isMissed)
    {
        // Random.Range with ints returns 0 to 99. Avoidance 30 therefore misses 30 rolls in 100,
        // and 100 or more always misses.
        if (UnityEngine.Random.Range(0, 100) < _targetStats.magicAvoidance.GetValue())
        {
            _isMissed = true;
            return 0;
        }

        // Reduction and resistance are each capped at 95, so each factor keeps at least 5% of the
        // damage.
        int magicalDamageReduction = Math.Min(95, _targetStats.magicalDamageReduction.GetValue());
        int magicResistance;
        if (_targetStats.magicResistance.GetValue() >= 95)
        {
            magicResistance = 95;
        }
        else
        {
            magicResistance = _targetStats.magicResistance.GetValue();
        }

        // Magic damage cannot crit. Example: damage 100, resistance 20, multiplier 1.5, magic
        // increase 10, reduction 0 gives 100 × 0.8 × 1.5 × 1.1 × 1 = 132.
        totalDamage = totalDamage * (1 - (magicResistance / 100f)) * _skillMultiplier * (1 + (magicDamageIncrease.GetValue() / 100f)) * (1 - (magicalDamageReduction / 100f));

        return totalDamage;
    }

    private float PhysicsCalculate(CharacterStats _targetStats, float _skillMultiplier, float _totalDamage, ref bool _isMissed)
    {
        // Same percent roll as the magic path, against the target's physics avoidance.
        if (UnityEngine.Random.Range(0, 100) < _targetStats.physicsAvoidance.GetValue())
        {
            _isMissed = true;
            return 0;
        }

        // The crit is applied before defense is subtracted, so defense reduces the boosted value.
        _totalDamage = CriticalDamage(_totalDamage);
        int physicalDamageReduction = Math.Min(95, _targetStats.physicalDamageReduction.GetValue());

        // When defense is equal to or higher than the damage, the hit keeps 5% of it. The skill
        // multiplier, increase and reduction are skipped. Example: 40 damage against defense 50
        // deals 2.
        if (_totalDamage - _targetStats.defense.GetValue() <= 0)
        {
            _totalDamage *= 0.05f;
        }
        else
        {
            // Example: damage 100, defense 30, multiplier 2, physics increase 0, reduction 10
            // gives 70 × 2 × 1 × 0.9 = 126.
            _totalDamage = (_totalDamage - _targetStats.defense.GetValue()) * _skillMultiplier * (1 + (physicsDamageIncrease.GetValue() / 100f)) * (1 - (physicalDamageReduction / 100f));
        }

        return _totalDamage;
    }

    private float CriticalDamage(float totalDamage)
    {
        // Crit chance is a percent. Crit power is added as a percent of the damage: power 50 turns
        // 100 into 150.
        if (UnityEngine.Random.Range(0, 100) < criticalChance.GetValue())
        {
            totalDamage *= 1 + (criticalPower.GetValue() / 100f);
        }

        return totalDamage;
    }
    #endregion
    #region 关于异常状态的各种方法
    /// <summary>
    /// True clears every ailment and reaction and blocks new frozen, thunder and fire. False only
    /// re-enables them and removes nothing.
    /// </summary>
    public void FreeOfAllAilments(bool _turnOn)
    {
        if (_turnOn)
        {
            RemoveAllAilments();

            canFrozen = false;
            canThundered = false;
            canFired = false;
        }
        else
        {
            canFrozen = true;
            canThundered = true;
            canFired = true;
        }
    }

    /// <summary>
    /// Fire is checked before thunder, so when both are present only fire reacts, into melt.
    /// Freezing is applied after any reaction either way.
    /// </summary>
    public void ApplyFrozenAilment()
    {
        if (!canFrozen)
            return;

        if (isFired)
        {
            RemoveFiredAilment();
            MeltEffect();
        }
        else if (isThundered)
        {
            RemoveThunderedAilment();
            SuperConductivityEffect();
        }

        FrozenEffect();
    }

    /// <summary>
    /// Fire is checked before frozen, so fire takes precedence and becomes overload. A frozen
    /// target instead becomes superconducted. Thunder is then applied.
    /// </summary>
    public void ApplyThunderedAilment()
    {
        if (!canThundered)
            return;

        if (isFired)
        {
            RemoveFiredAilment();
            OverloadEffect();
        }
        else if (isFrozen)
        {
            RemoveFrozenAilment();
            SuperConductivityEffect();
        }

        ThunderedEffect();
    }

    /// <summary>
    /// Thunder is checked before frozen, so thunder becomes overload and frozen becomes melt.
    /// Burning is then applied.
    /// </summary>
    public void ApplyFiredAilment()
    {
        if (!canFired)
            return;

        if (isThundered)
        {
            RemoveThunderedAilment();
            OverloadEffect();
        }
        else if (isFrozen)
        {
            RemoveFrozenAilment();
            MeltEffect();
        }

        FiredEffect();
    }

    /// <summary>
    /// Freezing stops the entity's time, deals the frozen damage, starts the blue color by name
    /// with no delay, and resets the timer. Re-freezing a frozen target refreshes the timer.
    /// </summary>
    private void FrozenEffect()
    {
        isFrozen = true;
        entity.FreezeTime(true);

        nature.naturalStats.ApplyDamage(this, nature.frozenDamageKind, nature.frozenRate);
        entity.entityFX.Invoke(nameof(entity.entityFX.BlueColorFX), 0);
        restFrozenDurationLeft = nature.onceFrozenDuration;
        onFrozen?.Invoke();
    }

    private void ThunderedEffect()
    {
        isThundered = true;
        if (restThunderedDurationLeft <= 0)
        {
            damage.AddMultiplier(0.7f);
        }
        nature.naturalStats.ApplyDamage(this, nature.thunderedDamageKind, nature.thunderedRate);
        entity.entityFX.Invoke(nameof(entity.entityFX.YellowColorFX), 0);
        restThunderedDurationLeft = nature.onceThunderedDuration;

        onThundered?.Invoke();
    }

    private void FiredEffect()
    {
        isFired = true;
        // Burning first takes 5% of current health, rounded up (97 health loses 5), and then deals
        // the normal fire damage.
        TakeDamge((int)Math.Ceiling(currentHealth * 0.05f));
        nature.naturalStats.ApplyDamage(this, nature.firedDamageKind, nature.firedRate);
        entity.entityFX.Invoke(nameof(entity.entityFX.RedColorFX), 0);
        restFiredDurationLeft = nature.onceFiredDuration;

        onFired?.Invoke();
    }

    private void MeltEffect()
    {
        isMelted = true;
        if (restMeltStateDuration <= 0)
        {
            // Halves magic resistance while melted, which raises magic damage through
            // MagicCalculate.
            magicResistance.AddMultiplier(0.5f);
        }
        restMeltStateDuration = nature.onceMeltStateDuration;
        nature.naturalStats.ApplyDamage(this, nature.meltDamageKind, nature.meltRate);
        onMelted?.Invoke();
    }

    private void SuperConductivityEffect()
    {
        isSuperconducted = true;
        if (restSuperconductivityStateDuration <= 0)
        {
            // Defense is multiplied down while superconducted. This lowers the amount subtracted
            // in PhysicsCalculate.
            defense.AddMultiplier(0.4f);
        }
        restSuperconductivityStateDuration = nature.onceSuperconductivityStateDuration;
        nature.naturalStats.ApplyDamage(this, nature.superconductivityDamageKind, nature.superconductivityRate);
        onSuperconducted?.Invoke();
    }

    private void OverloadEffect()
    {
        isOverloaded = true;
        if (restOverloadStateDuration <= 0)
        {
            // Adds a flat 50 fragility, so every later hit through ApplyDamage deals 1.5 times as
            // much while overloaded.
            fragility.AddModifier(50);
        }
        restOverloadStateDuration = nature.onceOverloadStateDuration;
        nature.naturalStats.ApplyDamage(this, nature.overloadDamageKind, nature.overloadRate);
        onOverloaded?.Invoke();
    }

    /// <summary>
    /// The color is cancelled only when the blue effect is showing, so another ailment's color is
    /// left alone. outFrozen fires even if the target was not frozen.
    /// </summary>
    public void RemoveFrozenAilment()
    {
        if (entity.entityFX.IsBlueColrFX())
        {
            entity.entityFX.CancelColorChange();
        }
        if (isFrozen)
        {
            isFrozen = false;
            entity.FreezeTime(false);
            restFrozenDurationLeft = -0.5f;
        }

        outFrozen?.Invoke();
    }

    /// <summary>
    /// Removes the 0.7 damage multiplier only if thunder was active, which matches the single add
    /// in ThunderedEffect.
    /// </summary>
    public void RemoveThunderedAilment()
    {
        if (entity.entityFX.IsYellowColorFX())
        {
            entity.entityFX.CancelColorChange();
        }
        if (isThundered)
        {
            isThundered = false;
            damage.RemoveMultiplier(0.7f);
            restThunderedDurationLeft = -0.5f;
        }

        outThundered?.Invoke();
    }

    public void RemoveFiredAilment()
    {
        if (entity.entityFX.IsRedColorFX())
        {
            entity.entityFX.CancelColorChange();
        }
        if (isFired)
        {
            isFired = false;
            restFiredDurationLeft = -0.5f;
        }

        outFired?.Invoke();
    }

    /// <summary>
    /// Resets the timer to -1 so the next MeltEffect adds the resistance multiplier again.
    /// </summary>
    public void RemoveMeltEffect()
    {
        isMelted = false;
        magicResistance.RemoveMultiplier(0.5f);
        restMeltStateDuration = -1;
        outMelted?.Invoke();
    }

    public void RemoveSuperConductivityEffect()
    {
        isSuperconducted = false;
        defense.RemoveMultiplier(0.4f);
        restSuperconductivityStateDuration = -1;
        outSuperconducted?.Invoke();
    }

    public void RemoveOverloadEffect()
    {
        isOverloaded = false;
        fragility.RemoveModifier(50);
        restOverloadStateDuration = -1;
        outOverloaded?.Invoke();
    }

    /// <summary>
    /// Each removal fires its own out callback, so this raises all six even for states that were
    /// not active.
    /// </summary>
    public void RemoveAllAilments()
    {
        RemoveFrozenAilment();
        RemoveThunderedAilment();
        RemoveFiredAilment();
        RemoveMeltEffect();
        RemoveSuperConductivityEffect();
        RemoveOverloadEffect();
    }
    #endregion

    /// <summary>
    /// The returned Coroutine is the handle StopModifyBuffCoroutine needs to end the buff early.
    /// </summary>
    public virtual Coroutine IncreaseStatByModifier(int _modifier, float _duration, Stat _stat2Modify)
    {
        return StartCoroutine(StartModifierCoroutine(_modifier, _duration, _stat2Modify));
    }

    private IEnumerator StartModifierCoroutine(int _modifier, float _duration, Stat _stat2Modify)
    {
        _stat2Modify.AddModifier(_modifier);

        float timePassed = 0;

        while (timePassed < _duration)
        {
            // With Time.timeScale at 0 the loop only yields, so a frozen-time pause also holds the
            // buff.
            if (UI.instance.isGamePaused || Time.timeScale == 0f)
            {
                yield return null;
            }
            else
            {
                // Unscaled time means slow motion with a timeScale between 0 and 1 does not
                // stretch the buff.
                timePassed += Time.unscaledDeltaTime; // 只有在游戏非暂停状态下才增加时间
                yield return null;
            }
        }

        _stat2Modify.RemoveModifier(_modifier);
    }

    /// <summary>
    /// Pass the same modifier and stat used to start the buff. Stopping the coroutine skips its own
    /// removal step, so the removal here takes its place.
    /// </summary>
    public void StopModifyBuffCoroutine(Coroutine _buffCoroutine, int _modifier, Stat _stat2Modify)
    {
        StopCoroutine(_buffCoroutine);
        _stat2Modify.RemoveModifier(_modifier);
    }

    public virtual Coroutine IncreaseStatByMultiplier(float _multiplier, float _duration, Stat _stat2Multiply)
    {
        return StartCoroutine(StartMultiplierCoroutine(_multiplier, _duration, _stat2Multiply));
    }

    private IEnumerator StartMultiplierCoroutine(float _multiplier, float _duration, Stat _stat2Multiply)
    {
        _stat2Multiply.AddMultiplier(_multiplier);

        float timepassed = 0;

        while (timepassed < _duration)
        {
            if (UI.instance.isGamePaused || Time.timeScale == 0f)
            {
                yield return null;
            }
            else
            {
                timepassed += Time.unscaledDeltaTime; // 只有在游戏非暂停状态下才增加时间
                yield return null;
            }
        }

        _stat2Multiply.RemoveMultiplier(_multiplier);
    }

    /// <summary>
    /// Same as StopModifyBuffCoroutine, for multiplier buffs.
    /// </summary>
    public void StopMultiplyBuffCoroutine(Coroutine _buffCoroutine, float _multiplier, Stat _stat2Multiply)
    {
        StopCoroutine(_buffCoroutine);
        _stat2Multiply.RemoveMultiplier(_multiplier);
    }

    #region Take & Decrease & Increase Damage Send Message
    /// <summary>
    /// Once health is at zero or below, a target with revives left calls Revive and never reaches
    /// Death in that call.
    /// </summary>
    public virtual void TakeDamge(int _damage)
    {
        if (invincibleState)
        {
            return;
        }

        if (isDead)
        {
            return;
        }

        DecreaseHealthBy(_damage);

        if (currentHealth <= 0)
        {
            if (restReviveTimes > 0)
            {
                Revive();
                return;
            }
            Death();
        }
    }
    public virtual void DecreaseHealthBy(int _damage)
    {
        currentHealth -= _damage;

        onHealthDecreased?.Invoke();
    }
    /// <summary>
    /// Returns false only when health exactly equals max. Otherwise healing is clamped to max: 90
    /// of 100 healed by 30 becomes 100 and returns true.
    /// </summary>
    public virtual bool IncreaseHealthBy(int _treatmentDose)
    {
        if (currentHealth == maxHealth.GetValue())
        {
            return false;
        }

        currentHealth = Math.Min(currentHealth + _treatmentDose, maxHealth.GetValue());

        onHealthIncreased?.Invoke();

        return true;
    }
    #endregion
    protected virtual void Death()
    {
        isDead = true;
    }

    protected virtual void Revive()
    {
        restReviveTimes--;
        // Zeroing first makes the heal by max health fill to exactly max, even from negative
        // health.
        currentHealth = 0;
        IncreaseHealthBy(maxHealth.GetValue());
    }

    /// <summary>
    /// Returns null for any StatType not listed.
    /// </summary>
    public Stat GetStat2Modify(StatType _statType)
    {
        switch (_statType)
        {
            case StatType.Damage: return damage;
            case StatType.MaxHealth: return maxHealth;
            case StatType.Defense: return defense;
            case StatType.MagicResistance: return magicResistance;
            case StatType.CriticalChance: return criticalChance;
            case StatType.CriticalPower: return criticalPower;
            case StatType.PhysicalDamageReduction: return physicalDamageReduction;
            case StatType.MagicalDamageReduction: return magicalDamageReduction;
            case StatType.PhysicsDamageIncrease: return physicsDamageIncrease;
            case StatType.MagicDamageIncrease: return magicDamageIncrease;
            case StatType.PhysicsAvoidance: return physicsAvoidance;
            case StatType.MagicAvoidance: return magicAvoidance;
            case StatType.Fragility: return fragility;
            case StatType.ElementalMastery: return elementalMastery;
            default: return null;
        }
    }

    /// <summary>
    /// Alpha falls by 0.5 per second, so full opacity takes about 1.9 seconds to pass 0.05. It is
    /// then set to 0, and the object is destroyed 0.25 seconds later.
    /// </summary>
    public virtual IEnumerator MissInfoDisappear(GameObject _missTextGamobject)
    {
        var missText = _missTextGamobject.GetComponentInChildren<TextMeshProUGUI>();

        while (missText.color.a > 0.05f)
        {
            missText.color = new Color(missText.color.r, missText.color.g, missText.color.b, missText.color.a - Time.deltaTime * 0.5f);

            yield return null;
        }
        missText.color = new Color(missText.color.r, missText.color.g, missText.color.b, 0);

        Destroy(_missTextGamobject, 0.25f);
    }
}
