/*
 * Shows a prompt while the player stands in this object's trigger. When the interact input arrives
 * while the prompt is visible, it saves the game and loads targetSceneName. SaveData sets
 * isComeFromSign in the saved data only when this sign started that scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Sign : MonoBehaviour, ISaveManager
{
    public string targetSceneName;

    [SerializeField] private GameObject headOutButton;
    [SerializeField] private bool isHeadOutButtonOn;
    private bool triggerHeadOutButton;
    public CapsuleCollider2D capsuleCollider2D;

    private void Awake()
    {
        capsuleCollider2D = GetComponent<CapsuleCollider2D>();
    }

    void Start()
    {
        isHeadOutButtonOn = false;
        headOutButton.SetActive(false);

        triggerHeadOutButton = false;
    }

    void Update()
    {
        if (isHeadOutButtonOn && headOutButton.activeSelf && UI.instance.interactInput)
        {
            // Resets the shared interact flag so the same press is not seen again.
            UI.instance.interactInput = false;
            headOutButton.SetActive(false);

            // Set before SaveGame so that SaveData, if that save invokes it, writes
            // isComeFromSign.
            triggerHeadOutButton = true;
            SaveManager.instance.SaveGame();

            SceneManager.LoadScene(targetSceneName);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Keeps a second collider entering while the prompt is already shown from reactivating it.
        if (isHeadOutButtonOn == true)
        {
            return;
        }

        if (collision.GetComponent<Player>() != null)
        {
            isHeadOutButtonOn = true;
            headOutButton.SetActive(true);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (isHeadOutButtonOn == false)
        {
            return;
        }

        if (collision.GetComponent<Player>() != null)
        {
            isHeadOutButtonOn = false;
            headOutButton.SetActive(false);
        }
    }

    public void LoadData(GameData _data)
    {
    }

    public void SaveData(ref GameData _data)
    {
        // Only ever sets the flag to true. When this sign did not trigger the save, the value
        // already in _data is left as it is.
        if (triggerHeadOutButton == true)
        {
            _data.isComeFromSign = true;
        }
    }

}
