/*
 * Specializes the stats for the player. On death it locks the UI and records any carried souls in
 * GameManager. The souls are removed from PlayerManager and items are dropped.
 * RevivePlayerByCandle undoes death: it clears ailments, re-equips gear, heals fully and moves the
 * player to the nearest candle. Every health change triggers the armor effect.
 * SetIntoInvincibleState gives 1.25 seconds of invincibility free of ailments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerStats : CharacterStats
{
    public Player player;

    [Header("Player Stats in Skill")]
    public List<float> regularAttackRate;
    public float counterRate;

    [Header("Item drop")]
    public PlayerItemDrop playerDropSystem;

    protected override void Awake()
    {
        base.Awake();
        // Taken from the PlayerManager singleton in Awake, so that instance must already exist.
        player = PlayerManager.instance.player;

        playerDropSystem = GetComponent<PlayerItemDrop>();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void TakeDamge(int _damage)
    {
        base.TakeDamge(_damage);


    }

    protected override void Death()
    {
        base.Death();

        UI.instance.UILock = true;
        UI.instance.Switch2(UI.instance.GetInGameUI().gameObject);

        AudioManager.instance?.PlaySFX(21, null);

        // The amount, scene and position are recorded only when the player carried souls, and then
        // the same amount is removed.
        if(PlayerManager.instance.soulAmount > 0)
        {
            GameManager.instance.lostSoulAmount = PlayerManager.instance.soulAmount;
            GameManager.instance.lostSoulSceneName = SceneManager.GetActiveScene().name;
            GameManager.instance.lostSoulPosition = player.anim.transform.position;

            PlayerManager.instance.LoseSoul(GameManager.instance.lostSoulAmount);

        }

        elementalMastery.ClearAll();
        player.Death();

        playerDropSystem.GenerateDrop();
    }

    protected override void Revive()
    {
        base.Revive();
    }

    public void RevivePlayerByCandle()
    {
        // Death only sets the flag, so clearing it makes TakeDamge work again.
        isDead = false;
        RemoveAllAilments();


        // 刷新 equip
        List<InventoryItem> itemList = new List<InventoryItem>();

        // Copies non-null equipment into a separate list, then unequips and re-equips each item by
        // its data.
        for (int i = 0; i < Inventory.instance.currentEquipment.Count; i++)
        {
            if (Inventory.instance.currentEquipment[i] != null)
                itemList.Add(Inventory.instance.currentEquipment[i]);
        }

        foreach (InventoryItem item in itemList)
        {
            Inventory.instance.UnequipItem(item.data as ItemDataEquipment);
            Inventory.instance.EquipItem(item.data as ItemDataEquipment);
        }


        // Zeroed first, as in Revive, so the heal fills health to exactly max.
        currentHealth = 0;
        IncreaseHealthBy(maxHealth.GetValue());

        var candle = GameManager.instance.FindClosestCandle(player.transform.position);

        if (candle != null)
        {
            player.transform.position = candle.transform.position;
        }
        else
        {
            // Without a candle the player is placed at the origin.
            player.transform.position = new Vector3(0f, 0f, 0f);
        }

        player.stateMachine.ChangeState(player.idleState);

        // Releases the lock that Death set.
        UI.instance.UILock = false;
    }

    public override void DecreaseHealthBy(int _damage)
    {
        base.DecreaseHealthBy(_damage);

        player.PlayerArmorEffect("Both");
    }

    /// <summary>
    /// The armor effect plays only when healing actually changed health.
    /// </summary>
    public override bool IncreaseHealthBy(int _treatmentDose)
    {
        if(base.IncreaseHealthBy(_treatmentDose))
        {
            player.PlayerArmorEffect("Both");
            return true;
        }
        return false;
    }

    protected override void ShowMissInfo()
    {
        base.ShowMissInfo();
        GameObject missText_gameObject = Instantiate(missText, new Vector2(player.playerCenterTransform.position.x + UnityEngine.Random.Range(-0.5f, 0.5f), player.playerCenterTransform.position.y + UnityEngine.Random.Range(-0.3f, 0.7f)), Quaternion.identity);
        missText_gameObject.transform.parent = player.transform;

        StartCoroutine(MissInfoDisappear(missText_gameObject));
    }
    /// <summary>
    /// Invincibility is set again every frame for 1.25 seconds of scaled time, with a blink every
    /// 0.1 seconds. At the end, ailments are re-enabled whatever their state was before.
    /// </summary>
    public IEnumerator SetIntoInvincibleState()
    {
        invincibleState = true;
        FreeOfAllAilments(true);
        player.entityFX.InvokeRepeating(nameof(player.entityFX.ClearColorBlinkFX), 0f, 0.1f);
        float timer = 1.25f;
        while (timer > 0)
        {
            invincibleState = true;
            timer -= Time.deltaTime;
            yield return null;
        }
        invincibleState = false;
        FreeOfAllAilments(false);
        player.entityFX.CancelClearColorBlinkFX();
    }
}
