/// <summary>
/// Lets scene objects read from and write into the shared save data.
/// </summary>
public interface ISaveManager
{
    void LoadData(GameData _data);
    void SaveData(ref GameData _data);
}
