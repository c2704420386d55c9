/*
 * Serializable snapshot of one save slot, which FileDataHandler writes to and reads from JSON.
 * SaveManager hands it to every ISaveManager: LoadData reads its fields after a scene starts, and
 * SaveData fills them before a save. The Header attributes only group fields in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameData
{
    [Header("Save file info")]
    public string saveFileName;
    /// <summary>
    /// SaveManager skips loading while this is true and clears it on the first save.
    /// </summary>
    public bool isNewGame;
    public string sceneName;
    /// <summary>
    /// Set from DateTime.Now.ToString() in SaveManager, so its format follows the current culture.
    /// </summary>
    public string lastPlayedTime;

    /// <summary>
    /// isComeFromSign is read by SaveManager.Start to schedule a save right after arrival.
    /// </summary>
    [Header("Player info")]
    public bool isComeFromSign;
    public Vector2 exitPosition;
    public int soulAmount;
    public int currentPlayerHealth;

    [Header("Lost soul info")]
    public int lostSoulAmount;
    public string lostSoulSceneName;
    public Vector2 lostSoulPosition;
    public float lostSoulFacingRight;

    [Header("World info")]
    public SerializableDictionary<string, bool> candles;
    public SerializableDictionary<string, bool> chests;
    public SerializableDictionary<string, bool> npcs;
    public SerializableDictionary<string, bool> enemies;

    [Header("Story info")]
    public bool hasPassedTraining;
    public bool hasDefeatedLord;

    [Header("Skill & Inventory info")]
    public SerializableDictionary<string, bool> skillTree;
    public SerializableDictionary<string, int> inventory;
    public List<string> equipmentId;
    public float flaskTimer;
    public float dashSkillTimer;
    public float swordSkillTimer;
    public float crystalSkillTimer;
    public float blackholeSkillTimer;
    public int currentCrystalAmount;

    [Header("Options info")]
    public KeyBindings keyBindings;
    public bool mouseUse;
    public bool healBarUse;
    public float sfxVolume;
    public float bgmVolume;

    /// <summary>
    /// Every collection is created here, so a fresh slot has empty, non-null containers. Options
    /// start with the mouse off, the health bar on and both volumes at 1.
    /// </summary>
    public GameData()
    {
        candles = new SerializableDictionary<string, bool>();
        chests = new SerializableDictionary<string, bool>();
        npcs = new SerializableDictionary<string, bool>();
        enemies = new SerializableDictionary<string, bool>();
        skillTree = new SerializableDictionary<string, bool>();
        inventory = new SerializableDictionary<string, int>();
        equipmentId = new List<string>();

        keyBindings = new KeyBindings();
        mouseUse = false;
        healBarUse = true;
        sfxVolume = 1;
        bgmVolume = 1;
    }
}
