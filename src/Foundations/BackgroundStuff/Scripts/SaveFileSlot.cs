/*
 * Represents one save file in the main menu. On Start it builds a file handler for its file name.
 * It then shows either the saved last-played time and scene, or an empty-slot view. A press hands
 * the slot's data to the save manager, first creating and writing fresh data for an empty slot. It
 * then starts a new game or continues in the saved scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SaveFileSlot : MonoBehaviour, IPointerDownHandler
{
    [SerializeField] string fileName;
    private MainMenu_UI mainUI;
    GameData gameData;
    bool isNewGame;
    private FileDataHandler dataHandler;

    [Header("Has Data Text info")]
    [SerializeField] GameObject hasDataShow;
    [SerializeField] TextMeshProUGUI lastPlayerTime;
    [SerializeField] TextMeshProUGUI lastSceneName;

    [Header("Not Has Data Text info")]
    [SerializeField] GameObject notHasDataShow;

    private void Awake()
    {
        // Takes the first two text components under the data view, in hierarchy order, as play
        // time and then scene name. This overwrites any serialized references and needs at least
        // two texts.
        TextMeshProUGUI[] textsOfSaveSlot = hasDataShow.GetComponentsInChildren<TextMeshProUGUI>();
        lastPlayerTime = textsOfSaveSlot[0];
        lastSceneName = textsOfSaveSlot[1];
    }

    private void Start()
    {
        mainUI = GetComponentInParent<MainMenu_UI>();
        dataHandler = new FileDataHandler(Application.persistentDataPath, fileName, SaveManager.instance.GetNeedEncryptData());
        InitSaveFileSlot();
    }

    public void InitSaveFileSlot()
    {
        // Whether the file exists decides the slot's mode, and the press handler reuses isNewGame
        // later.
        isNewGame = !dataHandler.IsGameDataExit();

        if (isNewGame)
        {
            hasDataShow.SetActive(false);
            notHasDataShow.SetActive(true);
        }
        else
        {
            gameData = dataHandler.Load();
            hasDataShow.SetActive(true);
            notHasDataShow.SetActive(false);

            lastPlayerTime.text = gameData.lastPlayedTime;
            lastSceneName.text = gameData.sceneName;
        }
    }

    public void WriteData2ReadFile()
    {
        if (isNewGame)
        {
            // An empty slot gets fresh data carrying this file name and the menu's initial scene,
            // and that data is saved before it is handed over.
            gameData = new GameData();
            gameData.saveFileName = fileName;
            gameData.isNewGame = isNewGame;
            gameData.sceneName = mainUI.GetInitSceneName();
            dataHandler.Save(gameData);
        }

        SaveManager.instance.SetGameData(gameData);
        SaveManager.instance.SaveFile();
    }

    #region Interferce realize
    public void OnPointerDown(PointerEventData eventData)
    {
        WriteData2ReadFile();
        if (isNewGame)
        {
            mainUI.NewGame();
        }
        else
        {
            mainUI.ContinueGame(gameData.sceneName);
        }
    }
    #endregion

    public void ShowCheckDeleteWindow()
    {
        mainUI.checkDeleteWindow.SetFile2Delete(this);
        mainUI.checkDeleteWindow.gameObject.SetActive(true);
    }

    public string GetFileName() => fileName;
}
