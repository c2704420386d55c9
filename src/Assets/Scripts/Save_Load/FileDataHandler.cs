/*
 * Reads, writes and deletes one save file at dataDirPath joined with dataFileName, stored as
 * indented JSON from Unity's JsonUtility. The text can be passed through a character-wise XOR with
 * a fixed code word. Saving and loading must use the same encryptData setting, because the file
 * holds the text only in the chosen form.
 */
using System.IO;
using UnityEngine;

public class FileDataHandler
{
    private string dataDirPath;
    private string dataFileName;

    private bool encryptData;
    private string codeWord = "WhiteKnight";

    public FileDataHandler(string _dataDirPath, string _dataFileName, bool _encryptData)
    {
        dataDirPath = _dataDirPath;
        dataFileName = _dataFileName;
        encryptData = _encryptData;
    }

    private string FullPath() => Path.Combine(dataDirPath, dataFileName);

    public bool IsGameDataExit() => File.Exists(FullPath());

    public void Save(GameData _data)
    {
        string dataToStore = JsonUtility.ToJson(_data, true);

        if (encryptData)
            dataToStore = EncryptDecrypt(dataToStore);

        // CreateDirectory does nothing if the folder exists, and WriteAllText fails when the
        // folder is missing.
        Directory.CreateDirectory(dataDirPath);
        File.WriteAllText(FullPath(), dataToStore);
    }

    public GameData Load()
    {
        // Null, not an empty GameData, tells callers there is no save file.
        if (!IsGameDataExit())
            return null;

        string dataToLoad = File.ReadAllText(FullPath());

        if (encryptData)
            dataToLoad = EncryptDecrypt(dataToLoad);

        return JsonUtility.FromJson<GameData>(dataToLoad);
    }

    public void Delete()
    {
        if (IsGameDataExit())
            File.Delete(FullPath());
    }

    // XOR with the code word: the same call hides and restores the save text
    private string EncryptDecrypt(string _data)
    {
        char[] result = new char[_data.Length];

        for (int i = 0; i < _data.Length; i++)
        {
            // The key repeats: codeWord has 11 characters, so index 11 uses key index 0 again.
            result[i] = (char)(_data[i] ^ codeWord[i % codeWord.Length]);
        }

        return new string(result);
    }
}
