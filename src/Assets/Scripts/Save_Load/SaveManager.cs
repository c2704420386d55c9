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

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        if (gameData == null || gameData.isNewGame)
            return;

        foreach (ISaveManager saveManager in FindAllSaveManagers())
        {
            saveManager.LoadData(gameData);
        }
    }

    public bool GetNeedEncryptData() => encryptData;

    public void SetGameData(GameData _data) => gameData = _data;

    public void SaveFile()
    {
        new FileDataHandler(Application.persistentDataPath, gameData.saveFileName, encryptData).Save(gameData);
    }

    public void SaveGame()
    {
        foreach (ISaveManager saveManager in FindAllSaveManagers())
        {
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
