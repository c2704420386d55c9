/*
 * Confirmation window for deleting a save. SetFile2Delete must run before ConfirmDelete, which
 * deletes that slot's file, resets the slot and closes the window.
 */
using UnityEngine;

public class CheckDeleteWindow_UI : MonoBehaviour
{
    private SaveFileSlot slot2Delete;

    public void SetFile2Delete(SaveFileSlot _slot) => slot2Delete = _slot;

    public void ConfirmDelete()
    {
        new FileDataHandler(Application.persistentDataPath, slot2Delete.GetFileName(), SaveManager.instance.GetNeedEncryptData()).Delete();
        slot2Delete.InitSaveFileSlot();
        gameObject.SetActive(false);
    }

    public void CancelDelete() => gameObject.SetActive(false);
}
