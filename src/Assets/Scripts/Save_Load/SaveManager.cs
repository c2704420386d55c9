/*
 * Keeps the current save slot in a static field and moves it between scene objects and disk. Start
 * hands the slot to every ISaveManager found, inactive ones included. SaveGame gathers it back
 * from them, marks it as played and writes it through FileDataHandler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public static SaveManager instance;

    [Header("Save file info")]
    [SerializeField] private bool encryptData;

    // the slot picked in the main menu, kept across scene loads
    private static GameData gameData;

    // arrived through a sign: the slot is written again in this level once every Start has read the data
    private bool saveOnArrival;

    private void Awake()
    {
        // Each scene's manager replaces the static instance, while the slot data survives because
        // it is static.
        instance = this;
    }

    private void Start()
    {
        // With no slot chosen, or a new game, scene objects keep their own defaults.
        if (gameData == null || gameData.isNewGame)
            return;

        saveOnArrival = gameData.isComeFromSign;
        foreach (ISaveManager saveManager in FindAllSaveManagers())
        {
            saveManager.LoadData(gameData);
        }
    }

    private void Update()
    {
        if (!saveOnArrival)
            return;

        saveOnArrival = false;
        SaveGame();
    }

    public bool GetNeedEncryptData() => encryptData;

    public void SetGameData(GameData _data) => gameData = _data;

    public void SaveFile()
    {
        // Needs SetGameData first; the file name comes from the slot itself.
        new FileDataHandler(Application.persistentDataPath, gameData.saveFileName, encryptData).Save(gameData);
    }

    public void SaveGame()
    {
        foreach (ISaveManager saveManager in FindAllSaveManagers())
        {
            // Passed by ref, so an object may replace the whole slot object.
            saveManager.SaveData(ref gameData);
        }

        gameData.isNewGame = false;
        gameData.lastPlayedTime = DateTime.Now.ToString();
        SaveFile();
    }

    private List<ISaveManager> FindAllSaveManagers()
    {
        return new List<ISaveManager>(FindObjectsOfType<MonoBehaviour>(true)
            .OfType<ISaveManager>());
    }
}
