/*
 * Singleton that gathers the skill components on its GameObject and saves their cooldown timers
 * and crystal count. A locked skill saves the value it was loaded with, coolDownTimerTemp, instead
 * of its live timer, so a loaded timer carries through saves until the skill is unlocked.
 */
using UnityEngine;

public class SkillManager : MonoBehaviour, ISaveManager
{
    public static SkillManager instance;
    public Skill_Dash dash { get; private set; }
    public Skill_Clone clone { get; private set; }
    public Skill_SwordTime swordTime { get; private set; }
    public Skill_SwordThrow swordThrow { get; private set; }
    public Skill_Blackhole blackhole { get; private set; }
    public Skill_Crystal crystal { get; private set; }
    public Skill_Parry parry { get; private set; }

    private void Awake()
    {
        // The older instance's GameObject is destroyed and this one takes over.
        if (instance != null) Destroy(instance.gameObject);
        instance = this;
        InitSkillComponents();
    }

    private void InitSkillComponents()
    {
        // GetComponent looks only on this GameObject; a missing skill component leaves its
        // property null.
        dash = GetComponent<Skill_Dash>();
        clone = GetComponent<Skill_Clone>();
        swordTime = GetComponent<Skill_SwordTime>();
        swordThrow = GetComponent<Skill_SwordThrow>();
        blackhole = GetComponent<Skill_Blackhole>();
        crystal = GetComponent<Skill_Crystal>();
        parry = GetComponent<Skill_Parry>();
    }

    #region data & save

    public void LoadData(GameData _data)
    {
        dash.coolDownTimerTemp = _data.dashSkillTimer;
        swordThrow.coolDownTimerTemp = _data.swordSkillTimer;
        crystal.coolDownTimerTemp = _data.crystalSkillTimer;
        blackhole.coolDownTimerTemp = _data.blackholeSkillTimer;

        // The crystal amount is stored as a count and held as an index: a saved 3 gives
        // currentIndex 2, and a saved 0 gives -1.
        crystal.currentIndex = _data.currentCrystalAmount - 1;
    }

    public void SaveData(ref GameData _data)
    {
        if (dash.unlockButtonOfRegular.unlocked)
        {
            _data.dashSkillTimer = dash.coolDownTimer;
        }
        else
        {
            _data.dashSkillTimer = dash.coolDownTimerTemp;
        }

        // The sword skill counts as unlocked when any of its three variants is unlocked, and the
        // crystal skill below works the same way.
        if (swordThrow.unlockButtonOfInfSword.unlocked ||
            swordThrow.unlockButtonOfLightingSword.unlocked ||
            swordThrow.unlockButtonOfBounceSword.unlocked)
        {
            _data.swordSkillTimer = swordThrow.coolDownTimer;
        }
        else
        {
            _data.swordSkillTimer = swordThrow.coolDownTimerTemp;
        }

        if (crystal.unlockButtonOfFrozen.unlocked ||
            crystal.unlockButtonOfThundered.unlocked ||
            crystal.unlockButtonOfFired.unlocked)
        {
            _data.crystalSkillTimer = crystal.coolDownTimer;
        }
        else
        {
            _data.crystalSkillTimer = crystal.coolDownTimerTemp;
        }

        if (blackhole.unlockButtonOfBlackhole.unlocked)
        {
            _data.blackholeSkillTimer = blackhole.coolDownTimer;
        }
        else
        {
            _data.blackholeSkillTimer = blackhole.coolDownTimerTemp;
        }

        // Converted back to a count, so currentIndex 2 saves 3.
        _data.currentCrystalAmount = crystal.currentIndex + 1;
    }
    #endregion
}
