/*
 * Saves and restores which candles are sparked, which chests are opened and which NPCs have been
 * talked to, plus the lost soul left behind when the player dies. On death, RestartGame spawns a
 * soul holding lostSoulAmount at the recorded position and revives the player at a candle.
 * GenerateSoul spawns only in the scene the soul was recorded for and fades out the previous soul.
 * LoadData restores the soul first and then applies the saved flags to the objects gathered in
 * Awake, and SaveData writes those objects back by id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour, ISaveManager
{
    public static GameManager instance;
    public Player player;

    [Header("Stuffs info")] // *地图上的所有物体信息
    public bool isBoosExist;

    public Candle[] candles;
    public Chest[] chests;
    public NPC[] npcs;

    [Header("Lost Soul")]
    // **人物死亡后生成 Soul
    [SerializeField]
    private GameObject lostSoulPrefab;

    public float lostSoulFacingRight;
    [SerializeField] private SoulController lastLostSoul;
    public string lostSoulSceneName;

    public Vector2 lostSoulPosition;
    public int lostSoulAmount;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(instance.gameObject);
            instance = this;
        }

        // Passing true also collects inactive objects, so disabled candles, chests and NPCs are
        // still saved and restored.
        candles = FindObjectsOfType<Candle>(true);
        chests = FindObjectsOfType<Chest>(true);
        npcs = FindObjectsOfType<NPC>(true);
        // This reads PlayerManager.instance during Awake, so PlayerManager must already have set
        // its instance.
        player = PlayerManager.instance.player;
    }


    //**************** 死亡重启 ****************
    public void RestartGame() // *死后生成对应的 lostsoul & 复活人物
    {
        if (lostSoulAmount > 0)
        {
            // facingRight is stored with the soul so that the spawned soul faces the same way as
            // the player.
            lostSoulFacingRight = player.facingRight;
            GenerateSoul();
        }

        // *复活人物
        player.playerStats.RevivePlayerByCandle();
    }
    //**************** 死亡重启 ****************

    // *寻找离目标点最近的 Candle
    public Candle FindClosestCandle(Vector2 _targetPosition)
    {
        float minDistance = Mathf.Infinity;
        Candle closestCandle = null;

        foreach (Candle candle in candles)
        {
            // Only the horizontal gap counts, and only sparked candles qualify; with none sparked,
            // the result is null.
            float distanceBetweenTarget =
                Mathf.Abs(_targetPosition.x - candle.transform.position.x);
            if (distanceBetweenTarget < minDistance && candle.isSparked)
            {
                closestCandle = candle;
                minDistance = distanceBetweenTarget;
            }
        }

        return closestCandle;
    }

    // *生成 Soul
    public void GenerateSoul()
    {
        // A soul belongs to one scene; in any other scene nothing is spawned and the previous soul
        // is left alone.
        if (SceneManager.GetActiveScene().name != lostSoulSceneName) return;
        // A null coroutine means the old soul is not already fading, so FadeOut is started only
        // once.
        if (lastLostSoul != null && lastLostSoul.coroutine == null)
            lastLostSoul.StartCoroutine(lastLostSoul.FadeOut());
        GameObject newLostSoul = Instantiate(lostSoulPrefab, lostSoulPosition,
            Quaternion.identity);
        SoulController soulController = newLostSoul.GetComponent<SoulController>();
        soulController.soulAmount = lostSoulAmount; // 设置 soul 数据
        soulController.Setup(lostSoulFacingRight); // 设置人物朝向
        // Remembering the new soul lets the next GenerateSoul call fade it out.
        lastLostSoul = soulController;
    }

    //**************** data & save ****************
    public void LoadData(GameData _data)
    {
        lostSoulAmount = _data.lostSoulAmount;
        lostSoulSceneName = _data.lostSoulSceneName;
        lostSoulPosition = _data.lostSoulPosition;
        lostSoulFacingRight = _data.lostSoulFacingRight;
        if (lostSoulAmount > 0) GenerateSoul();

        foreach (KeyValuePair<string, bool> pair in _data.candles)
        {
            foreach (Candle candle in candles)
            {
                // Only entries saved as true change an object, so false entries leave it in its
                // scene state; break stops at the first matching id.
                if (candle.candleId == pair.Key && pair.Value)
                {
                    candle.CandleActivate();
                    break;
                }
            }
        }

        foreach (KeyValuePair<string, bool> pair in _data.chests)
        {
            foreach (Chest chest in chests)
            {
                if (chest.chestId == pair.Key && pair.Value)
                {
                    chest.ChestOpened();
                    break;
                }
            }
        }

        foreach (KeyValuePair<string, bool> pair in _data.npcs)
        {
            foreach (NPC npc in npcs)
            {
                if (npc.npcId == pair.Key && pair.Value)
                {
                    npc.SetHasTalked();
                    break;
                }
            }
        }
    }

    public void SaveData(ref GameData _data)
    {
        _data.lostSoulAmount = lostSoulAmount;
        _data.lostSoulSceneName = lostSoulSceneName;
        _data.lostSoulPosition = lostSoulPosition;
        _data.lostSoulFacingRight = lostSoulFacingRight;
        foreach (Candle candle in candles)
        {
            // Every gathered object writes its current flag, adding the key when it is new and
            // overwriting it otherwise.
            if (!_data.candles.ContainsKey(candle.candleId))
            {
                _data.candles.Add(candle.candleId, candle.isSparked);
            }
            else
            {
                _data.candles[candle.candleId] = candle.isSparked;
            }
        }

        foreach (Chest chest in chests)
        {
            if (!_data.chests.ContainsKey(chest.chestId))
            {
                _data.chests.Add(chest.chestId, chest.isOpened);
            }
            else
            {
                _data.chests[chest.chestId] = chest.isOpened;
            }
        }

        foreach (NPC npc in npcs)
        {
            if (!_data.npcs.ContainsKey(npc.npcId))
            {
                _data.npcs.Add(npc.npcId, npc.hasTalked);
            }
            else
            {
                _data.npcs[npc.npcId] = npc.hasTalked;
            }
        }
    }
    //**************** data & save ****************
}
