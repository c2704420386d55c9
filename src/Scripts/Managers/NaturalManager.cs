/*
 * Singleton holding the shared settings for elemental ailments. These are the effect prefabs and,
 * for each state, a damage kind, rate and duration: the single states frozen, thundered and fired,
 * and the combined states melt, superconductivity and overload. Its own CharacterStats is exposed
 * as naturalStats, whose damage is raised or lowered by elemental mastery.
 */
using UnityEngine;

public class NaturalManager : MonoBehaviour
{
    public static NaturalManager instance;
    public CharacterStats naturalStats;

    [Header("Visual Effects")] public GameObject frozenEffectsPrefab;
    public GameObject thunderedEffectsPrefab;
    public GameObject firedEffectsPrefab;


    [Header("Single ailment info")]
    // **单元素异常相关
    public DamageKind frozenDamageKind;

    public float frozenRate;
    public float onceFrozenDuration;

    [Space] public DamageKind thunderedDamageKind;

    public float thunderedRate;
    public float onceThunderedDuration;
    public float generateThunderChance;

    [Space] public DamageKind firedDamageKind;

    public float firedRate;
    public float onceFiredDuration;

    [Header("Double ailment info")]
    // **双元素异常(融化, 超导, 超载)
    public DamageKind meltDamageKind;

    public float meltRate;
    public float onceMeltStateDuration;

    [Space] public DamageKind superconductivityDamageKind;

    public float superconductivityRate;
    public float onceSuperconductivityStateDuration;

    [Space] public DamageKind overloadDamageKind;

    public float overloadRate;
    public float onceOverloadStateDuration;

    private void Awake()
    {
        naturalStats = GetComponent<CharacterStats>();
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(instance.gameObject);
            instance = this;
        }
    }

    public void AddElementalMastery(int elementalMastery)
    {
        // Elemental mastery is applied as a modifier on the damage stat of naturalStats, not on a
        // separate stat.
        naturalStats.damage.AddModifier(elementalMastery);
    }

    public void RemoveElementalMastery(int elementalMastery)
    {
        naturalStats.damage.RemoveModifier(elementalMastery);
    }
}
