/*
 * Singleton holding the player reference and the soul currency, and saving the scene, position,
 * souls and health. TrySpendSoul and RollbackSoul change souls without notice, while LoseSoul and
 * GainSoul also raise onSoulAmountChanged for listeners. On load, the player is placed at the
 * matching Sign when arriving through one, and otherwise at the saved exit position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerManager : MonoBehaviour, ISaveManager
{
    public static PlayerManager instance;
    public Player player;
    public Sprite playerImage;
    public int soulAmount;

    public List<Sign> signs;
    public Action onSoulAmountChanged;

    private void Awake()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = this;
        }
        else
        {
            instance = this;
        }
    }
    
    public bool TrySpendSoul(int _soulCost)
    {
        // A cost above the balance fails with no change; a cost equal to the balance succeeds and
        // leaves zero.
        if (_soulCost > soulAmount) return false;
        soulAmount -= _soulCost;
        return true;
    }

    /// <summary>
    /// Adds the amount back; like TrySpendSoul, it raises no change event.
    /// </summary>
    public void RollbackSoul(int _soulCost)
    {
        soulAmount += _soulCost;
    }

    public void LoseSoul(int _soulDecrease)
    {
        soulAmount -= _soulDecrease;
        onSoulAmountChanged?.Invoke();
    }

    public void GainSoul(int _soulIncrease)
    {
        soulAmount += _soulIncrease;
        onSoulAmountChanged?.Invoke();
    }

    private List<Sign> FindAllSigns()
    {
        return new List<Sign>(FindObjectsOfType<MonoBehaviour>()
            .OfType<Sign>());
    }

    #region data & save

    public void LoadData(GameData _data)
    {
        // *Sign TP (Player 当前位置)
        if (_data.isComeFromSign)
        {
            signs = FindAllSigns();
            foreach (Sign sign in signs)
            {
                // The sign whose target is the saved scene, which is the scene just left, marks
                // where the player arrives; if several match, the last one wins.
                if (sign.targetSceneName == _data.sceneName)
                {
                    player.transform.position = sign.transform.position;
                }
            }

            // Clearing the flag makes later loads from this data use exitPosition.
            _data.isComeFromSign = false;
        }
        else
        {
            player.transform.position = _data.exitPosition;
        }


        soulAmount = _data.soulAmount;
        player.playerStats.currentHealth = _data.currentPlayerHealth;
        player.GetComponentInChildren<HealthBar_UI>().SetPlayerHealthUI();
        InGame_UI.instance.SetPlayerHealthUI();
    }

    public void SaveData(ref GameData _data)
    {
        _data.sceneName = SceneManager.GetActiveScene().name;
        if (!player.playerStats.isDead)
        {
            _data.exitPosition = player.transform.position;
        }
        else
        {
            // A dead player first goes through RestartGame, so the position is read after the
            // revival.
            GameManager.instance.RestartGame();
            _data.exitPosition = player.transform.position;
        }

        _data.soulAmount = soulAmount;
        _data.currentPlayerHealth = player.playerStats.currentHealth;
    }

    #endregion
}
