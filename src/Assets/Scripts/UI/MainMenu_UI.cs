/*
 * Runs the main menu. New game, continue and exit first hide the menu options, then run a shared
 * coroutine that slides the player sprite rightward off the menu and triggers a fade on the dark
 * screen. Each action then waits on the dark screen's alpha before it loads a scene or quits.
 * Continue takes its scene name from the caller, and new game uses the serialized initial scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class MainMenu_UI : MonoBehaviour
{
    [SerializeField] private string initSceneName;
    [SerializeField] private string continueSceneName;
    [SerializeField] private GameObject player;
    [SerializeField] private GameObject darkScreen;
    [SerializeField] private GameObject tittle;
    [SerializeField] private GameObject showArchivesButtonParent;
    [SerializeField] private GameObject showExitGameButtonParent;
    [SerializeField] private GameObject archivesParent;
    [SerializeField] private AudioMixer audioMixer;
    [Header("Delete Data info")]
    public CheckDeleteWindow_UI checkDeleteWindow;

    private RectTransform rectTransform;

    private void Start()
    {
        audioMixer.SetFloat("bgm", -1);
        darkScreen.SetActive(true);
        archivesParent.SetActive(false);
        rectTransform = GetComponent<RectTransform>();
        // Passing true also searches inactive children, so the window is found while hidden. This
        // replaces any inspector assignment.
        checkDeleteWindow = GetComponentInChildren<CheckDeleteWindow_UI>(true);
    }

    public void ContinueGame(string _continueSceneName)
    {
        continueSceneName = _continueSceneName;
        StartCoroutine(ContinueGameIEnumerator());
        HideOtherOptions();
    }

    public void NewGame()
    {
        StartCoroutine(NewGameIEnumerator());
        HideOtherOptions();
    }

    private IEnumerator ContinueGameIEnumerator()
    {
        yield return StartCoroutine(PlayerMove());
        // Waits only while alpha is exactly 1, and moves on as soon as it differs.
        while (darkScreen.GetComponent<Image>().color.a == 1)
            yield return null;
        SceneManager.LoadScene(continueSceneName);
    }

    private IEnumerator NewGameIEnumerator()
    {
        yield return StartCoroutine(PlayerMove());
        while (darkScreen.GetComponent<Image>().color.a == 1)
            yield return null;
        SceneManager.LoadScene(initSceneName);
    }

    public void ShowArchives()
    {
        archivesParent.SetActive(true);
    }

    public void ExitGame()
    {
        StartCoroutine(ExitGameIEnumerator());
        HideOtherOptions();
    }

    private IEnumerator ExitGameIEnumerator()
    {
        yield return StartCoroutine(PlayerMove());
        while (darkScreen.GetComponent<Image>().color.a == 1)
            yield return null;
        Application.Quit();
    }

    private IEnumerator PlayerMove()
    {
        var playerTransform = player.GetComponent<RectTransform>();
        // The loop stops once x passes the menu's position plus half its width plus 120. For
        // example, a position of 960 and a width of 1920 give 2040.
        while (playerTransform.position.x < rectTransform.position.x + rectTransform.rect.width / 2 + 120)
        {
            // Moves 250 units per second using unscaled time, so the motion continues even when
            // timeScale is 0.
            playerTransform.position = new Vector3(playerTransform.position.x + Time.unscaledDeltaTime * 250, playerTransform.position.y);
            yield return null;
        }
        darkScreen.GetComponent<Animator>().SetTrigger("FadeIn");
    }

    private void HideOtherOptions()
    {
        showArchivesButtonParent.SetActive(false);
        showExitGameButtonParent.SetActive(false);
        archivesParent.SetActive(false);
        tittle.SetActive(false);
    }

    public string GetInitSceneName() => initSceneName;
}
