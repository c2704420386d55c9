/*
 * Plays "Whispering Meadows" end to end: each fact starts a new game or a prepared slot, moves
 * with held keys, clicks panels by their path, then checks Screen's text and the live objects. The
 * Playing helpers build on one another: WalkTo steps frame by frame and crouches through the low
 * tunnel, KillGril walks east past it and strikes until the gril dies, and CraftThunderBlade walks
 * to the start's materials before crafting. Tests that need persistence call SaveAndContinue and
 * check that chests, talks and story flags come back with the slot.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// What the player meets in "Whispering Meadows": items, the chest, the villagers, the cat, the merchant and the background,
// played from the main menu with keys and clicks.
public class WorldTests : Play
{
    #region Playing
    static Inventory Bag => Inventory.instance;
    /// <summary>
    /// Names are kept in stash order, so asserts check both which items are held and the order they
    /// came in.
    /// </summary>
    static string[] Names(System.Collections.Generic.IEnumerable<InventoryItem> _items) => _items.Select(i => i.data.itemName).ToArray();

    // the move key held until the player is at x, crouching under the low ceiling (x 14..22)
    void WalkTo(float _x)
    {
        // The sign of the distance picks the key: +1 walks right with d, -1 left with a; at the
        // target it is 0, so a is only pressed and released.
        int dir = Math.Sign(_x - X);
        string key = dir > 0 ? "d" : "a";
        bool crouching = false;
        Run("press " + key);
        // Ends within 0.05 units of the target or after 60 * 30 = 1800 rounds, so a blocked path
        // ends the walk instead of hanging the test.
        for (int i = 0; i < 60 * 30 && (_x - X) * dir > 0.05f; i++)
        {
            // The tunnel window shifts 1.2 units against the walk so crouching starts before the
            // ceiling: walking right it spans 12.2 to 21.4, walking left 14.6 to 23.8.
            bool tunnel = X > 13.4f - dir * 1.2f && X < 22.6f - dir * 1.2f;
            // The crouch key changes only when the tunnel state flips; that round runs the key
            // change in place of the frame wait.
            if (tunnel != crouching)
            {
                Run((tunnel ? "press" : "release") + " s");
                crouching = tunnel;
            }
            else game.Wait(Game.FrameTime);
        }
        Run("release " + key);
        // s is still held only when the target lies inside the tunnel, so it is released here too.
        if (crouching) Run("release s");
    }

    // the harmless gril east of the low ceiling, faced and struck until it dies: its souls
    void KillGril()
    {
        WalkTo(25);
        var gril = Object.FindObjectOfType<Gril>(false);
        // Up to 300 rounds: turn if the gril is behind, close in with a short hold beyond 1.5
        // units, otherwise strike with j; the wait lets each hit land before the next check.
        for (int i = 0; i < 300 && !gril.stats.isDead; i++)
        {
            float dx = gril.transform.position.x - X;
            string toward = dx > 0 ? "d" : "a";
            if (dx * P.facingRight < 0) Run("tap " + toward);
            else if (Mathf.Abs(dx) > 1.5f) Run("hold " + toward + " 0.05");
            else Run("tap j");
            game.Wait(0.07f);
        }
        Assert.True(gril.stats.isDead);
        // The count must be exactly 50, so the helper only fits games that have earned no souls
        // before it.
        Assert.Equal(50, Souls);
    }

    // the three materials lying near the start make a Thunder Blade at the craft panel
    void CraftThunderBlade()
    {
        WalkTo(-3.6f);
        // v opens the craft panel before the two clicks and closes it after them.
        Run("tap v", "click Canvas/Craft/Slots/ThunderBlade", "click Canvas/Craft/CraftWindow/Craft", "tap v");
    }
    #endregion

    [Fact]
    public void Walking_over_items_picks_them_up()
    {
        NewGame();
        // Two ore objects lie in the world at the start; walking to -3.6 collects them and the
        // shard into one stack per kind, in pickup order.
        Assert.Equal(2, Lying("Iron Ore").Length);
        WalkTo(-3.6f);
        Assert.DoesNotContain("Item Object-Iron Ore", Screen);
        Assert.DoesNotContain("Item Object-Crystal Shard", Screen);
        Assert.Equal(new[] { "Iron Ore", "Crystal Shard" }, Names(Bag.materialStash));
        Run("tap c");
        // Stack sizes show as slot text: the two ores share slot 1, the single shard sits in slot
        // 2.
        Assert.Contains("Canvas/Character/Materials/Slot1/Text: \"2\"", Screen);
        Assert.Contains("Canvas/Character/Materials/Slot2/Text: \"1\"", Screen);
    }

    [Fact]
    public void A_full_stash_bounces_the_next_equipment()
    {
        NewGame();
        WalkTo(-37.6f);
        // Eight items fill the stash, which is why the sword further west cannot be taken.
        Assert.Equal(8, Bag.equipmentStash.Count);
        Run("tap c");
        Assert.Contains("Canvas/Character/Stash/Slot8/Text: \"1\"", Screen);
        Run("tap c");
        var sword = Lying("Rusty Sword").Single();
        Run("press a");
        // Walking into the sword must lift it above -1.5 within a second, the bounce, before the
        // key is released.
        Assert.True(Until(() => sword.transform.position.y > -1.5f, 1));
        Run("release a");
        game.Wait(1);
        // After it settles the sword still lies in the world and is not in the stash.
        Assert.Contains("object Item Object-Rusty Sword", Screen);
        Assert.DoesNotContain("Rusty Sword", Names(Bag.equipmentStash));
        // Throwing stash slot 1 with ctrl held frees a place; stepping away and back onto the
        // sword then picks it up.
        Run("tap c", "press leftCtrl", "click Canvas/Character/Stash/Slot1", "release leftCtrl", "tap c");
        WalkTo(-36);
        WalkTo(-39.5f);
        Assert.Contains("Rusty Sword", Names(Bag.equipmentStash));
    }

    [Fact]
    public void Equipping_and_unequipping_shows_in_the_stat_panel()
    {
        NewGame();
        WalkTo(-32.7f);
        // The stash order fixes the slots: flask 1, sword 2, armor 3.
        Assert.Equal(new[] { "Flask", "Ember Sword", "Vital Armor" }, Names(Bag.equipmentStash));
        Run("tap c");
        Assert.Contains("Canvas/Character/Stats/MaxHealth: \"500\"", Screen);
        Assert.Contains("Canvas/Character/Stats/Defense: \"20\"", Screen);
        // Equipping the armor raises max health from 500 to 600 and defense from 20 to 30, leaves
        // current health at 500 and removes it from the stash.
        Run("click Canvas/Character/Stash/Slot3");
        Assert.Equal("Vital Armor", Bag.GetEquipmentByType(EquipmentType.Armor).itemName);
        Assert.Contains("Canvas/Character/Stats/MaxHealth: \"600\"", Screen);
        Assert.Contains("Canvas/Character/Stats/Defense: \"30\"", Screen);
        Assert.Contains("health 500/600", Screen);
        Assert.DoesNotContain("Canvas/Character/Stash/Slot3/Text", Screen);
        // Clicking the equipped armor reverses every change and returns it to stash slot 3.
        Run("click Canvas/Character/CurrentEquipment/Armor");
        Assert.Null(Bag.GetEquipmentByType(EquipmentType.Armor));
        Assert.Contains("Canvas/Character/Stats/MaxHealth: \"500\"", Screen);
        Assert.Contains("Canvas/Character/Stats/Defense: \"20\"", Screen);
        Assert.Contains("Canvas/Character/Stash/Slot3/Text: \"1\"", Screen);
    }

    [Fact]
    public void An_item_clicked_with_the_throw_key_held_is_thrown_in_front()
    {
        NewGame();
        WalkTo(-32.7f);
        // With ctrl held, clicking slot 2 throws the Ember Sword instead of equipping it, leaving
        // no weapon equipped.
        Run("tap c", "press leftCtrl", "click Canvas/Character/Stash/Slot2", "release leftCtrl", "tap c");
        Assert.Equal(new[] { "Flask", "Vital Armor" }, Names(Bag.equipmentStash));
        Assert.Null(Bag.GetEquipmentByType(EquipmentType.Weapon));
        game.Wait(1.5f);
        Assert.Contains("object Item Object-Ember Sword", Screen);
        Assert.True(Lying("Ember Sword").Single().transform.position.x < X - 1);
    }

    [Fact]
    public void The_armor_effect_fires_when_health_changes()
    {
        NewGame();
        WalkTo(-32.7f);
        // Slot 1 equips the flask, after which the armor has moved up to slot 2 and is equipped by
        // the second click.
        Run("tap c", "click Canvas/Character/Stash/Slot1", "click Canvas/Character/Stash/Slot2");
        Assert.Contains("Canvas/Character/Stats/Defense: \"30\"", Screen);
        // Drinking the flask with 1 changes health, which fires the armor's effect and lifts
        // defense from 30 to 60; 5.5 seconds later it is back to 30.
        Run("tap c", "tap 1", "tap c");
        Assert.Contains("Canvas/Character/Stats/Defense: \"60\"", Screen);
        Run("tap c");
        game.Wait(5.5f);
        Run("tap c");
        Assert.Contains("Canvas/Character/Stats/Defense: \"30\"", Screen);
    }

    [Fact]
    public void The_weapon_effect_fires_on_attack()
    {
        NewGame();
        CraftThunderBlade();
        // The crafted blade sits behind the flask in stash slot 2.
        Run("tap c", "click Canvas/Character/Stash/Slot2", "tap c");
        Assert.Equal("Thunder Blade", Bag.GetEquipmentByType(EquipmentType.Weapon).itemName);
        WalkTo(25);
        var gril = Object.FindObjectOfType<Gril>(false);
        // Up to 100 rounds until a Thunder Strike clone appears: close in when farther than 1.5
        // units or facing away, otherwise strike.
        for (int i = 0; i < 100 && !Screen.Contains("object Thunder Strike(Clone)"); i++)
        {
            float dx = gril.transform.position.x - X;
            if (Mathf.Abs(dx) > 1.5f || dx * P.facingRight < 0) Run("hold " + (dx > 0 ? "d" : "a") + " 0.05");
            else Run("tap j");
        }
        var strike = Object.FindObjectOfType<ThunderStrike_Controller>(false);
        Assert.NotNull(strike);
        // The strike lands within half a unit of the gril and marks it thundered within half a
        // second.
        Assert.True(Mathf.Abs(gril.transform.position.x - strike.transform.position.x) < 0.5f);
        Assert.True(Until(() => gril.stats.isThundered, 0.5f));
        // Unity's overloaded == makes this true once the strike object has been destroyed, which
        // must happen within a second.
        Assert.True(Until(() => strike == null, 1));
    }

    [Fact]
    public void The_amulet_fires_on_dash_and_the_frost_sword_on_the_attack_after_it()
    {
        NewGame();
        WalkTo(-34.7f);
        KillGril();
        WalkTo(8);
        Tree("Dash");
        // The first click equips the amulet from slot 4; the frost sword moves up into slot 4 and
        // is equipped by the second.
        Run("tap c", "click Canvas/Character/Stash/Slot4", "click Canvas/Character/Stash/Slot4");
        Assert.Equal("Nature Amulet", Bag.GetEquipmentByType(EquipmentType.Amulet).itemName);
        Assert.Equal("Frost Flame Sword", Bag.GetEquipmentByType(EquipmentType.Weapon).itemName);
        Assert.Contains("Canvas/Character/Stats/ElementalMastery: \"20\"", Screen);
        // l dashes, firing the amulet's raise of elemental mastery from 20 to 50, and the attack
        // 0.1 seconds later must spawn the frost sword's Ice Fire.
        Run("tap c", "tap l");
        game.Wait(0.1f);
        Run("tap j");
        game.Wait(0.3f);
        Assert.Contains("object Ice Fire(Clone)", Screen);
        Run("tap c");
        Assert.Contains("Canvas/Character/Stats/ElementalMastery: \"50\"", Screen);
        Run("tap c");
        game.Wait(10);                                 // the amulet's cooldown: the raise is over, the next dash raises it again
        Run("tap c");
        Assert.Contains("Canvas/Character/Stats/ElementalMastery: \"20\"", Screen);
        // After the cooldown, a short hold turns the player and a second dash raises mastery to 50
        // again.
        Run("tap c", "hold a 0.05", "tap l");
        game.Wait(0.1f);
        Run("tap c");
        Assert.Contains("Canvas/Character/Stats/ElementalMastery: \"50\"", Screen);
    }

    [Fact]
    public void Crafting_takes_the_materials_and_refuses_without_them()
    {
        NewGame();
        // Without materials the window still lists the recipe's needs, 2 and 1, but Craft adds
        // nothing, so only the flask stays in the stash.
        Run("tap v", "click Canvas/Craft/Slots/ThunderBlade");
        Assert.Contains("Canvas/Craft/CraftWindow/Name: \"Thunder Blade\"", Screen);
        Assert.Contains("Canvas/Craft/CraftWindow/Material1/Amount: \"2\"", Screen);
        Assert.Contains("Canvas/Craft/CraftWindow/Material2/Amount: \"1\"", Screen);
        Run("click Canvas/Craft/CraftWindow/Craft", "tap v");
        Assert.Equal(new[] { "Flask" }, Names(Bag.equipmentStash));

        // Once collected, crafting uses up every material: the material stash is empty and the
        // blade becomes equipment slot 2.
        CraftThunderBlade();
        Assert.Equal(new[] { "Flask", "Thunder Blade" }, Names(Bag.equipmentStash));
        Assert.Empty(Bag.materialStash);
        Run("tap c");
        Assert.Contains("Canvas/Character/Stash/Slot2/Text: \"1\"", Screen);
        Assert.DoesNotContain("Canvas/Character/Materials/Slot1/Text", Screen);
    }

    [Fact]
    public void Tooltips_describe_items_materials_and_stats()
    {
        NewGame();
        WalkTo(-3.6f);
        // Each tooltip appears on hover and goes on leave, and only one kind is shown at a time.
        Run("tap c", "hover Canvas/Character/Stash/Slot1");
        Assert.Contains("Canvas/ItemToolTip/Name: \"Flask\"", Screen);
        Assert.Contains("Canvas/ItemToolTip/Type: \"Flask\"", Screen);
        Assert.Contains("Special Effect: Heals 30% of max health.", Screen);
        Run("leave Canvas/Character/Stash/Slot1", "hover Canvas/Character/Materials/Slot2");
        Assert.DoesNotContain("Canvas/ItemToolTip", Screen);
        Assert.Contains("Canvas/MaterialToolTip/Name: \"Crystal Shard\"", Screen);
        Assert.Contains("Canvas/MaterialToolTip/Description: \"A shard that still hums with thunder.\"", Screen);
        Run("leave Canvas/Character/Materials/Slot2", "hover Canvas/Character/Stats/Defense");
        Assert.DoesNotContain("Canvas/MaterialToolTip", Screen);
        Assert.Contains("Canvas/StatToolTip/Description: \"Taken from the physical damage of each hit.\"", Screen);
        Run("leave Canvas/Character/Stats/Defense");
        Assert.DoesNotContain("Canvas/StatToolTip", Screen);
    }

    [Fact]
    public void The_chest_opens_once_drops_its_items_and_stays_open_after_a_save()
    {
        NewGame();
        WalkTo(-28.5f);
        var chest = Object.FindObjectOfType<Chest>(false);
        // Materials counts both held and lying items, so drops count at once: opening adds three,
        // and a second f adds none.
        Assert.Equal(3, Materials());
        Run("tap f");
        game.Wait(1.5f);
        Assert.True(chest.isOpened);
        Assert.Equal(6, Materials());
        Run("tap f");
        game.Wait(1.5f);
        Assert.Equal(6, Materials());

        // After save and continue the chest loads open, and f still drops nothing.
        SaveAndContinue();
        Assert.True(Object.FindObjectOfType<Chest>(false).isOpened);
        int materials = Materials();
        Run("tap f");
        game.Wait(1.5f);
        Assert.Equal(materials, Materials());
    }

    // the materials the player holds and those lying about
    static int Materials() => Bag.materialStash.Sum(i => i.stackSize) + Lying("Iron Ore").Length + Lying("Crystal Shard").Length;

    [Fact]
    public void Talking_pages_through_the_lines_and_is_remembered()
    {
        NewGame();
        // At -12.2, each f shows the next of Lily's three lines and the fourth closes the box.
        WalkTo(-12.2f);
        Run("tap f");
        Assert.Contains("Canvas/Talk/MessageBox/Name: \"Lily\"", Screen);
        Assert.Contains("Canvas/Talk/MessageBox/Message: \"Hello, traveller! Welcome to Whispering Meadows.\"", Screen);
        Run("tap f");
        Assert.Contains("Message: \"Skeletons and slimes roam to the east.\"", Screen);
        Run("tap f");
        Assert.Contains("Message: \"Light the candles on your way: when you fall, you wake at the nearest one.\"", Screen);
        Run("tap f");
        Assert.DoesNotContain("Canvas/Talk/MessageBox", Screen);
        // Talking again gives the repeat line, and that choice survives save and continue.
        Run("tap f");
        Assert.Contains("Message: \"Nice to see you again.\"", Screen);
        Run("tap f", "tap f");
        Assert.DoesNotContain("Canvas/Talk/MessageBox", Screen);

        SaveAndContinue();
        Run("tap f");
        Assert.Contains("Message: \"Nice to see you again.\"", Screen);
    }

    [Fact]
    public void The_story_so_far_stays_with_its_slot_through_save_and_continue()
    {
        // The merchant's greeting follows the slot's training flag: slot one, saved as passed,
        // gets the returning line, and a new game in slot two gets the first one.
        Save("Whispering Meadows", new Vector2(0, -1), _passedTraining: true);
        NewGame();
        SaveAndContinue();
        WalkTo(-5.3f);
        Run("tap f");
        Assert.Contains("Message: \"Back again? Press G to trade.\"", Screen);
        Run("tap f");
        SaveAndContinue(2);   // a new game in the second slot
        WalkTo(-5.3f);
        Run("tap f");
        Assert.Contains("Message: \"Welcome! Press G to see my goods.\"", Screen);
    }

    [Fact]
    public void The_cat_stops_plays_its_interaction_and_walks_on()
    {
        NewGame();
        // Only active objects are searched; walking left brings the player to the cat until it is
        // attracted.
        var cat = Object.FindObjectOfType<AniminalNPC>(false);
        Run("press a");
        Assert.True(Until(() => cat.isAttracted, 6));
        Run("release a");
        Run("tap f");
        Assert.Contains("Canvas/Talk/MessageBox/Message: \"Meow.\"", Screen);
        // During the interaction the cat is held: canMove is false and it moves less than 0.2
        // units until canMove returns within two seconds.
        Assert.False(cat.canMove);
        float x = cat.transform.position.x;
        Assert.True(Until(() => cat.canMove, 2));
        Assert.True(Mathf.Abs(cat.transform.position.x - x) < 0.2f);
        Run("tap f");
        Assert.DoesNotContain("Canvas/Talk/MessageBox", Screen);
        // Once free it must walk more than a unit away within 20 seconds.
        Assert.True(Until(() => Mathf.Abs(cat.transform.position.x - x) > 1, 20));
    }

    [Fact]
    public void The_wanderer_turns_to_the_player()
    {
        NewGame();
        // The wanderer is the one MovableNPC that is not the cat.
        var wanderer = Object.FindObjectsOfType<MovableNPC>().Single(n => !(n is AniminalNPC));
        Run("press a");
        Assert.True(Until(() => X < wanderer.transform.position.x - 0.8f, 6));
        Run("release a");
        Assert.True(wanderer.isAttracted);
        // A right vector with x near -1 means the sprite faces left, toward the player who passed
        // it; walking back east turns it to near +1.
        Assert.True(Until(() => wanderer.anim.transform.right.x < -0.9f, 1));
        Run("hold d 0.3");
        Assert.True(X > wanderer.transform.position.x + 0.5f);
        Assert.True(Until(() => wanderer.anim.transform.right.x > 0.9f, 1));
    }

    [Fact]
    public void The_wanderer_walks_on_when_met_again_as_it_turns_back()
    {
        NewGame();
        var wanderer = Object.FindObjectsOfType<MovableNPC>().Single(n => !(n is AniminalNPC));
        WalkTo(-11);
        // Up to 25 seconds are allowed for it to head east faster than 1, so the meeting happens
        // mid-walk.
        Assert.True(Until(() => wanderer.rb.velocity.x > 1, 25));   // met as it walks east
        Run("press a");
        Assert.True(Until(() => wanderer.isAttracted, 1));
        Assert.True(Until(() => !wanderer.isAttracted, 3));          // passed by, it looks after the player
        Run("release a");
        Assert.True(Until(() => wanderer.anim.transform.right.x > -0.9f, 3));
        Run("press d");                                               // back while it turns east again
        // Returning while it turns back re-attracts it within 0.1 seconds; the half-second wait
        // holds it there through the turn.
        Assert.True(Until(() => wanderer.isAttracted, 0.1f));
        Run("release d");
        game.Wait(0.5f);                                              // and stays until it has turned
        Run("press a");
        Assert.True(Until(() => !wanderer.isAttracted, 1));
        Run("release a");
        float x = wanderer.transform.position.x;
        // After the player leaves, it must walk on more than a unit within 12 seconds instead of
        // staying put.
        Assert.True(Until(() => Mathf.Abs(wanderer.transform.position.x - x) > 1, 12));
    }

    [Fact]
    public void The_shop_opens_paused_sells_for_souls_and_lets_the_game_go_on()
    {
        NewGame();
        KillGril();
        WalkTo(-5.6f);
        // The shard count is taken before buying so the purchase can be checked as exactly one
        // more.
        int shards = Bag.materialStash.Single(i => i.data.itemName == "Crystal Shard").stackSize;
        Run("tap g");
        // The first line of Screen carries the run state, and opening the shop pauses the game.
        Assert.Contains("paused", Screen.Split('\n')[0]);
        Assert.Contains("Canvas/Shop/Window/Name: \"Frost Flame Sword\"", Screen);
        Assert.Contains("Canvas/Shop/Goods/GoodsSlot(Clone)[2]/Name: \"Nature Amulet\"", Screen);
        Run("click Canvas/Shop/Goods/GoodsSlot(Clone)[2]");
        Assert.Contains("Canvas/Shop/Window/Name: \"Nature Amulet\"", Screen);
        Run("click Canvas/Shop/Tabs/Materials");
        Assert.Contains("Canvas/Shop/Window/Name: \"Crystal Shard\"", Screen);
        // A shard costs 50, the whole reward from the gril, so the first buy leaves 0 souls and
        // the second is refused with the stack unchanged.
        Assert.Contains("Canvas/Shop/Window/Cost: \"Cost: 50\"", Screen);
        Run("click Canvas/Shop/Window/Buy");
        Assert.Contains("Canvas/Shop/Window/BuyMessage/Text: \"Thank you!\"", Screen);
        Assert.Contains("souls 0", Screen);
        Assert.Equal(shards + 1, Bag.materialStash.Single(i => i.data.itemName == "Crystal Shard").stackSize);
        Run("click Canvas/Shop/Window/BuyMessage/OK", "click Canvas/Shop/Window/Buy");
        Assert.Contains("Canvas/Shop/Window/BuyMessage/Text: \"Not enough souls.\"", Screen);
        Assert.Equal(shards + 1, Bag.materialStash.Single(i => i.data.itemName == "Crystal Shard").stackSize);
        Run("click Canvas/Shop/Window/BuyMessage/OK", "click Canvas/Shop/Exit");
        Assert.Contains("running", Screen.Split('\n')[0]);
        Assert.DoesNotContain("Canvas/Shop", Screen);
        // Time.time must move about a second over a one-second wait, showing the exit let the game
        // run again.
        float time = Time.time;
        game.Wait(1);
        Assert.True(Time.time > time + 0.9f);
    }

    [Fact]
    public void The_background_layers_follow_the_camera()
    {
        NewGame();
        WalkTo(10);
        float cam = Camera.main.transform.position.x;
        // Each layer sits at a fixed fraction of the camera x: with the camera at 10, the sky is
        // at 9, the hills at 6 and the trees at 3.
        Assert.True(cam > 9.9f);
        Assert.Equal(0.9 * cam, game.Find("World/Background/Sky").transform.position.x, 0.01);
        Assert.Equal(0.6 * cam, game.Find("World/Background/Hills").transform.position.x, 0.01);
        Assert.Equal(0.3 * cam, game.Find("World/Background/Trees").transform.position.x, 0.01);
    }
}
