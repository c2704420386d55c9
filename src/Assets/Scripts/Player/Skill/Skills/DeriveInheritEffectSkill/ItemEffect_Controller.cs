/*
 * Base for effect objects that hold the player stats passed to SetUp.
 */
using UnityEngine;

public class ItemEffect_Controller : MonoBehaviour
{
    public PlayerStats playerStats;

    public virtual void SetUp(PlayerStats _playerStats)
    {
        playerStats = _playerStats;
    }
}
