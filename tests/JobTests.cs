/*
 * Plays the game through the start program's typed commands and then checks the save data, the
 * open panel and the components' visible state. Each test begins on the fresh save folder that
 * GameTest makes, and most call FinishOpening first, so the opening story is closed before the
 * test's own steps. Where reaching a state by play would take long, a test calls the game's
 * components directly, for example checkLevelUp or addItemData, and then goes on with commands. Do
 * returns only the last command's answer, so a check on a message sits right after the command
 * that shows it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, through the game's own components as the start program joins them.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Without FinishOpening the fresh save starts on the story panel at page 1 of 3, so this test
    /// closes the panel itself and then plays the two meals that end the first story and offer item
    /// 0 for sale.
    /// </summary>
    [Fact]
    public void Tutorial_opens_the_first_story_and_two_empty_meals_give_the_cushion()
    {
        Assert.Equal(panelName.story, scene.panels.nowOpenPage);
        Assert.Contains("page 1/3", Do("status"));
        Do("next", "next", "next", "back");
        Do("food 0", "wait 30", "food 0", "wait 30");
        Assert.True(save.finishFirstStory);
        Assert.Equal(itemSituation.SALE, save.itemSituation[0]);
    }

    [Fact]
    public void Visitors_eat_the_food_and_the_coin_box_pays_for_it()
    {
        FinishOpening();
        // One meal waited out for 30 seconds adds 20 to the 50 already paid, giving 70.
        Do("food 0", "wait 30");
        // the story goal of level 1 already paid 50
        Assert.Equal(70, save.money);
        // The label still shows 50 although the save holds 70; it reaches 70 only after the coins
        // command and 2 more seconds.
        Assert.Equal("50", scene.moneyTxt.text);
        Do("coins", "wait 2");
        Assert.Equal("70", scene.moneyTxt.text);
        // The meal also counts once toward the food goal of the level.
        Assert.Equal(1, save.levelGoalCount[(int)levelDataGoal.food]);
    }

    [Fact]
    public void An_item_is_bought_in_the_store_and_placed_where_visitors_play_with_it()
    {
        FinishOpening();
        // Releases item 0 now, so the store lists it without the level that would release it.
        scene.data.addItemData(contentsType.item, 0);
        save.money = 100;
        Do("open store", "item 0", "buy");
        // 100 - 50, and the item goal of level 1 pays 100
        Assert.Equal(150, save.money);
        Assert.Equal(itemSituation.BUY, save.itemSituation[0]);
        // A second buy on a bought item starts placing it, and place 0 sets it on position 0.
        Do("buy", "place 0");
        Assert.Equal(0, save.hasItemPos[0]);
        Assert.Equal(itemSituation.SET, save.itemSituation[0]);
        // Once the item is set, visitor 1 is among those that may walk to a set position.
        Assert.Contains(1, save.setPositionCanDoCharaID);
        Do("food 0", "wait 60", "balloon 0", "wait 2");
        // After a visitor plays and the balloon is tapped, money must pass 170, that is 150 plus
        // the 20 of one meal.
        Assert.True(save.money > 150 + 20);
    }

    [Fact]
    public void Without_enough_coins_the_store_offers_the_coin_shop()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.food, 1);
        // With only the 50 coins of the start, this food costs too much, so buy answers with the
        // shortage message and a yes/no choice.
        var shown = Do("open store", "food2 1", "buy");
        Assert.Contains("コインが足りない", shown);
        // Yes opens the coin shop instead of buying.
        Do("yes");
        Assert.Equal(panelName.buyCoin, scene.panels.nowOpenPage);
    }

    [Fact]
    public void A_bought_table_is_set_on_the_field()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.item2, 1);
        save.money = 600;
        Do("open store", "item2 1", "buy");
        // 600 - 500, and the item goal of level 1 pays 100
        Assert.Equal(200, save.money);
        // The table count goes from 1 to 2 and the second table, index 1, is shown on the field.
        Assert.Equal(2, save.tableCount);
        Assert.True(scene.tables[1].gameObject.activeSelf);
    }

    [Fact]
    public void Reaching_every_goal_levels_up_and_releases_the_next_contents()
    {
        FinishOpening();
        // One item and two meals meet every goal of the first level, so nowLevel becomes 1.
        scene.data.checkLevelUp(levelDataGoal.item, 1);
        scene.data.checkLevelUp(levelDataGoal.food, 2);
        Assert.Equal(1, save.nowLevel);
        Assert.True(scene.levelUpPopUp.gameObject.activeSelf);
        Assert.True(save.hasItemFor2.ContainsKey(1) && save.hasItem.ContainsKey(1) && save.hasStory.ContainsKey(1));
        // The level-up pop-up stops time until its close button is tapped.
        Assert.True(scene.game.isStopTime);
        Do("wait 1");
        Assert.True(scene.levelUpPopUp.close.Click());
        Assert.False(scene.game.isStopTime);
        // After the level-up the goal counts hold two entries, the goals of the next level.
        Assert.Equal(2, save.levelGoalCount.Count);
    }

    [Fact]
    public void Level_two_is_completed_with_the_second_table_released_by_level_one()
    {
        FinishOpening();
        // Plays the first level through with commands only: two meals, buying and placing item 0,
        // and ok on the level-up pop-up.
        Do("food 0", "wait 30", "food 0", "wait 30", "open store", "item 0", "buy", "buy", "place 0", "wait 1", "ok");
        Assert.Equal(1, save.nowLevel);
        save.money = 800;
        // 800 coins cover item 1 and table 1; buying the table completes level 2.
        Do("open store", "item 1", "buy", "buy", "place 1", "open store", "item2 1", "buy");
        Assert.Equal(2, save.nowLevel);
        Assert.True(save.hasItemFor2.ContainsKey(2));
        // After the restart the table is shown again from the saved data.
        Do("wait 1", "ok", "restart");
        Assert.True(scene.tables[1].gameObject.activeSelf);
    }

    [Fact]
    public void The_share_pop_up_shares_and_unlocks_the_second_story()
    {
        FinishOpening();
        scene.game.shareSpecialPopUp();
        Assert.True(scene.sharePopUp.gameObject.activeSelf);
        // The pop-up's shareBtn is found by name and tapped; exactly one share reaches the outbox.
        Assert.True(Scene.Get<Button>(scene.sharePopUp, "shareBtn").Click());
        Assert.Single(social.Share.outbox);
        Assert.True(save.hasStory.ContainsKey(scene.game.sharaServiceSecondStoryID));
        Assert.False(scene.sharePopUp.gameObject.activeSelf);
    }

    [Fact]
    public void The_store_button_drops_an_item_waiting_to_be_placed()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.item, 1);
        save.money = 1000;
        // The second buy puts item 1 into placing, opening the store and going back drops it, so
        // place 1 afterwards places nothing.
        Do("open store", "item 1", "buy", "buy", "open store", "back", "place 1");
        Assert.False(Scene.Get<GameObject>(scene.positions[1], "enablePos").activeSelf);
        Assert.Empty(save.hasItemPos);
    }

    [Fact]
    public void A_new_chara_enters_the_book_and_sharing_its_manga_pays_coins()
    {
        FinishOpening();
        // Adds visitor 3 to the book directly; sharing its manga pays 300 on top of the 50 coins
        // of the start.
        scene.field.addChara(3);
        Do("open chara", "chara 3", "share");
        Assert.Equal(50 + 300, save.money);
        Assert.True(save.endShareChara[3]);
        Assert.Single(social.Share.outbox);
    }

    [Fact]
    public void A_flyer_calls_visitors_and_uses_a_ticket()
    {
        FinishOpening();
        int before = scene.field.nowCharaCount;
        // After buying a flyer with a ticket, 30 seconds must bring at least five more visitors.
        Do("open flyer", "flyer buy", "yes", "wait 30");
        Assert.Equal(2, save.buyFlyerCount);
        Assert.True(scene.field.nowCharaCount >= before + 5);
    }

    [Fact]
    public void A_coin_pack_is_not_paid_for_so_no_coins_are_given()
    {
        FinishOpening();
        Do("open buyCoin");
        // The coin shop's contents list is read by field name to check the first pack's label and
        // button.
        var contents = Scene.Get<buyCoinContent[]>(scene.buyCoinPanel, "buyCoinContents");
        Assert.Equal("coin_3000", contents[0].itemNameTxt.text);
        // GameTest makes StoreBackend.charge answer false, so the purchase is refused, money stays
        // at 50 and the pack's button is usable again.
        Do("buycoin 0");
        Assert.Equal(50, save.money);
        Assert.True(contents[0].btn.interactable);
    }

    [Fact]
    public void No_ad_is_served_so_the_free_flyer_and_the_present_wait_and_time_runs_on()
    {
        FinishOpening();
        Do("open flyer");
        // With no ad served, the free flyer answers that it can't be pressed.
        Assert.StartsWith("free can't be pressed", Do("flyer free"));
        // Asking for a video with none served must not leave time stopped.
        admobManager.instance.showVideo();
        Assert.False(scene.game.isStopTime);
        Do("back", "wait 2", "present");
        // The present, tapped after 2 seconds, shows neither the yes/no dialog nor its present
        // object.
        Assert.False(scene.yesNo.wrap.activeSelf);
        Assert.False(Scene.Get<GameObject>(scene.present, "present").activeSelf);
    }

    [Fact]
    public void Sharing_from_the_info_panel_unlocks_the_share_story()
    {
        FinishOpening();
        Do("open info", "info share");
        Assert.True(save.endSocialShare);
        Assert.True(save.hasStory.ContainsKey(scene.game.sharaServiceSecondStoryID));
    }

    [Fact]
    public void Sound_settings_and_sound_effects_follow_the_info_panel()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.item, 0);
        save.money = 100;
        Do("open store", "item 0", "buy");
        // Buying plays the buy_item effect on one of the effect sources.
        Assert.Contains(scene.sound.seSources, s => s.played.Contains("buy_item"));
        Do("back", "open info", "info se");
        Assert.False(scene.sound.onSe);
        // Turning effects off in the info panel also stores 0 under seDirection; the check's
        // default of 1 shows that the key was written.
        Assert.Equal(0, PlayerPrefs.GetInt("seDirection", 1));
    }

    [Fact]
    public void Saved_progress_comes_back_after_a_restart()
    {
        FinishOpening();
        // Collecting the coins saves 70 and updates the label before the restart.
        Do("food 0", "wait 30", "coins", "wait 2");
        Do("restart");
        Assert.Equal(70, save.money);
        Assert.Equal("70", scene.moneyTxt.text);
        Assert.True(save.finishFirstStory);
        // A restart on a save whose first story is finished does not open the story panel.
        Assert.NotEqual(panelName.story, scene.panels.nowOpenPage);
    }

    [Fact]
    public void Analytics_records_the_opened_panels()
    {
        FinishOpening();
        Do("open chara");
        Assert.Contains(log, l => l.Contains("パネルをオープン : chara"));
    }
}

/// <summary>The start program's typed commands.</summary>
public class CommandTests : GameTest
{
    [Fact]
    public void A_bad_index_or_a_missing_argument_is_answered_and_the_game_goes_on()
    {
        // Neither command changes the state: the story panel is still open, so next moves from
        // page 1 to page 2.
        Assert.Contains("not one the command takes", Do("story 9"));
        Assert.Contains("not one the command takes", Do("flyer"));
        Assert.Contains("page 2/3", Do("next"));
    }
}

/// <summary>Rules the jobs rest on: goals, prices, servings, purchases and saving.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void Restarting_does_not_count_the_tables_again_toward_the_table_goal()
    {
        FinishOpening();
        // Completing the first level counts the one table already on the field toward the table
        // goal.
        scene.data.checkLevelUp(levelDataGoal.item, 1);
        scene.data.checkLevelUp(levelDataGoal.food, 2);
        Assert.Equal(1, save.levelGoalCount[(int)levelDataGoal.table]);
        // Two restarts rebuild the tables but leave that count at 1.
        Do("restart", "restart");
        Assert.Equal(1, save.levelGoalCount[(int)levelDataGoal.table]);
    }

    [Fact]
    public void The_bought_food_is_served_again_after_a_restart()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.food, 1);
        scene.data.addItemData(contentsType.food, 2);
        save.money = 500;
        // The food bought before the restart is the one served after it, checked by the sprite
        // name on the first table's bowl.
        Do("open store", "food2 1", "buy", "restart", "food 0", "wait 1");
        Assert.Equal("food_02_1", Scene.Get<SpriteRenderer>(Scene.Get<field_eat>(scene.tables[0], "eat").food, "render").sprite.name);
    }

    [Fact]
    public void Coins_are_split_into_the_largest_denominations()
    {
        // 760 splits into one, two, one and one coins of the four sizes, largest first; 0 gives no
        // coins of any size.
        Assert.Equal(new[] { 1, 2, 1, 1 }, scene.coinBox.combertPriceToCoin(760));
        Assert.Equal(new[] { 0, 0, 0, 0 }, scene.coinBox.combertPriceToCoin(0));
    }

    [Fact]
    public void A_goal_counts_only_up_to_its_target_and_a_set_count_replaces_the_sum()
    {
        FinishOpening();
        scene.data.checkLevelUp(levelDataGoal.food, 1);
        // With false the count is set, not added: 1 then set to 1 stays 1, not 2.
        scene.data.checkLevelUp(levelDataGoal.food, 1, false);
        Assert.Equal(1, save.levelGoalCount[(int)levelDataGoal.food]);
        scene.data.checkLevelUp(levelDataGoal.food, 5);
        // 1 plus 5 gives 6; the second 5 would pass the target, so the count stays 6.
        scene.data.checkLevelUp(levelDataGoal.food, 5);
        Assert.Equal(6, save.levelGoalCount[(int)levelDataGoal.food]);
        // The room goal is not one of this level's goals, so it gets no entry at all.
        scene.data.checkLevelUp(levelDataGoal.room, 1);
        Assert.False(save.levelGoalCount.ContainsKey((int)levelDataGoal.room));
    }

    [Fact]
    public void The_last_level_completes_the_game_and_stops_counting()
    {
        FinishOpening();
        // Sets every goal row except complete to its full count, which carries the game through
        // all levels.
        foreach (var row in scene.data.levelState.param.Where(r => r.goal != levelDataGoal.complete))
            scene.data.checkLevelUp(row.goal, row.count, false);
        // At level 3 nothing is left to count, so the goal counts are emptied.
        Assert.Equal(3, save.nowLevel);
        Assert.Empty(save.levelGoalCount);
        Assert.True(save.hasItemFor2.ContainsKey(3) && save.hasStory.ContainsKey(3));
        Assert.Equal("全目標達成！！！", scene.levelUpPopUp.clearGoalTxt.text);
        // its story button plays the last story, time runs again and the review is asked for
        Do("wait 1", "ok story", "wait 2");
        Assert.Equal(3, scene.storyBord.storyID);
        Assert.False(scene.game.isStopTime);
        // The review question may be in the status answer or the dialog text, so both are searched
        // together.
        Assert.Contains("評価", Do("yes", "status") + scene.yesNo.mainTxt.text);
        Assert.Contains(log, l => l == "open url: " + scene.game.reviewUrl);
    }

    [Fact]
    public void A_table_must_follow_the_one_before_it()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.item2, 1);
        // Raising the count of table 1 to 3 makes the store refuse it, and no coins are taken.
        scene.data.itemStateFor2.param[1].count = 3;
        save.money = 1000;
        Assert.Contains("まだこのテーブルは買えません", Do("open store", "item2 1", "buy"));
        Assert.Equal(1000, save.money);
    }

    [Fact]
    public void A_room_replaces_the_room_set_before_it()
    {
        FinishOpening();
        // Adds a room at index 4, type 2, so setAction can set it over room 2, which is already
        // set.
        scene.data.itemStateFor2.param.Add(new status_itemFor2.Param { sprite = 4, name = "room3", spriteImg = "room3", spriteImgIcon = "room3", price = 10, type = 2 });
        save.itemSituationFor2[2] = itemSituation.SET;
        save.itemSituationFor2[4] = itemSituation.BUY;
        scene.itemManager2.setAction(4);
        Assert.Equal(itemSituation.DISABLE, save.itemSituationFor2[2]);
        Assert.Equal("room3", save.roomSpriteName);
        // The flyer time for rooms ends at twice RoomAddFlyerTime.
        Assert.Equal(2 * scene.game.RoomAddFlyerTime, save.roomAddFlyerTime);
    }

    [Fact]
    public void An_outdoor_item_needs_the_field_expansion_before_it_can_be_placed_outside()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.item, 2);
        save.money = 1000;
        Assert.Contains("敷地拡張", Do("open store", "item 2", "buy"));
        Do("yes");
        Assert.Equal(itemSituation.BUY, save.itemSituation[2]);
        // Before the field expansion, place 3 places nothing outside.
        Do("buy", "place 3");
        Assert.Empty(save.hasItemPos);
        // Sets item 3, the expansion, directly and shows the item's allowed positions again.
        scene.itemManager2.setAction(3);
        scene.itemManager.showCanDoSetItemPos(2);
        // Position 0 is refused for this item, while position 3 now takes it.
        Do("place 0");
        Assert.Empty(save.hasItemPos);
        Do("place 3");
        Assert.Equal(2, save.hasItemPos[3]);
    }

    [Fact]
    public void Taking_an_item_back_frees_its_position_and_its_visitors()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.item, 1);
        save.money = 1000;
        Do("open store", "item 1", "buy", "buy", "place 1");
        Assert.Contains(3, save.setPositionCanDoCharaID);
        // Buy on an item that is set takes it back: its position is freed, it becomes DISABLE and
        // visitor 3 loses that target.
        Do("open store", "item 1", "buy");
        Assert.False(save.hasItemPos.ContainsKey(1));
        Assert.Equal(itemSituation.DISABLE, save.itemSituation[1]);
        Assert.DoesNotContain(3, save.setPositionCanDoCharaID);
    }

    [Fact]
    public void A_serving_is_eaten_once_and_an_empty_bowl_waits_for_a_tap()
    {
        FinishOpening();
        var food = Scene.Get<field_eat>(scene.tables[0], "eat").food;
        // Two taps fill one serving: the first eat succeeds and the second finds the bowl empty.
        food.clcikFood(2);
        Assert.True(food.eat());
        Assert.False(food.eat());
        // Setting a count on a bowl not shown as empty gives no eat count; after
        // showEmptyFood(true) the same call gives 2.
        food.setFoodCount(5);
        Assert.Equal(0, food.getEatCount());
        food.showEmptyFood(true);
        food.setFoodCount(5);
        Assert.Equal(2, food.getEatCount());
    }

    [Fact]
    public void A_paid_coin_pack_waits_for_the_receipt_check_and_without_a_network_nothing_is_bought()
    {
        FinishOpening();
        UnityEngine.Purchasing.StoreBackend.charge = p => true;
        // With charge answering true, the coins still wait for the receipt check, so after one
        // second money is 50 and the pack can't be used yet.
        Do("open buyCoin", "buycoin 0", "wait 1");
        Assert.Equal(50, save.money);
        Assert.False(IAPManager.instance.isItemCanUse(scene.game.BuyItemsIAP[1]));
        Application.internetReachability = NetworkReachability.NotReachable;
        // Without a network the buy event only shows the no-connection message in the yes/no
        // dialog.
        IAPManager.instance.IAPClickBuyBtnEvent.Invoke(2);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Assert.Contains("インターネットに接続できません", scene.yesNo.mainTxt.text);
    }

    [Fact]
    public void Time_away_is_paid_for_with_the_meals_and_play_it_would_have_given()
    {
        FinishOpening();
        Do("food 0", "pause");
        // Backdates the saved close time by ten minutes and starts the game again on the same
        // save, as after a real absence.
        scene.data.systemSaveObj.closeAppTime = System.DateTime.UtcNow.AddMinutes(-10).ToString("o");
        scene.data.saveSystemData();
        Engine.Reset();
        game.scene = Commands.Start();
        // 590 rather than 600 leaves room for the time the restart takes.
        Assert.True(scene.game.closeToOpenSeconds >= 590);
        // Ten minutes away count as two eaten meals.
        Assert.Equal(2, scene.field.CTP_eatFoodCount);
        Do("wait 1");
        int before = save.money;
        Do("omochi");
        // Tapping the omochi pays exactly OmochiGetMoney.
        Assert.Equal(before + scene.game.OmochiGetMoney, save.money);
    }

    [Fact]
    public void A_visitor_sent_away_after_time_was_stopped_and_resumed_leaves_the_item_to_the_next()
    {
        var pos = PlayAtTheFirstItem();
        scene.game.stopTime(true);
        scene.game.stopTime(false);
        scene.field.addChara(1);
        var rare = GameObject.FindGameObjectsWithTag("chara").First(g => g.GetComponent<chara>().CharaID == 1);
        // Sends visitor 1 to the item position with its own ID, ending at the position's finish
        // transit point.
        scene.itemManager.setCharaAndMoveToPosition(rare, rare.GetComponent<chara>().checkMyID, 0, null, pos.finishTransitPos);
        Do("wait 12");
        // After 12 seconds the position holds the sent visitor, not the one that played before.
        Assert.Same(rare, pos.chara);
    }

    [Fact]
    public void An_item_taken_back_while_time_is_stopped_ends_the_play_on_it()
    {
        PlayAtTheFirstItem();
        scene.game.stopTime(true);
        // Buy on the set item takes it back while time is stopped.
        Do("open store", "item 0", "buy");
        scene.game.stopTime(false);
        Do("wait 12");
        // After time runs again the position is still free.
        Assert.False(save.hasItemPos.ContainsKey(0));
    }

    /// <summary>Places the first item and waits until a visitor plays with it.</summary>
    field_itemPosition PlayAtTheFirstItem()
    {
        FinishOpening();
        scene.data.addItemData(contentsType.item, 0);
        save.money = 100;
        Do("open store", "item 0", "buy", "buy", "place 0", "food 0");
        var pos = scene.positions[0];
        // Waits up to 60 half-second steps, 30 seconds, until a visitor is at the position and
        // hidden while it plays.
        for (int i = 0; i < 60 && (pos.chara == null || pos.chara.activeSelf); i++) Do("wait 0.5");
        Assert.False(pos.chara.activeSelf);
        return pos;
    }

    [Fact]
    public void A_sound_is_found_in_either_folder_and_the_music_changes_track()
    {
        FinishOpening();
        scene.sound.PlayBgm("bird", soundManger_clipState.BGM);
        // Each track is found by name in either the BGM or the SE folder, and the current clip
        // follows the last call.
        Assert.Equal("bird", scene.sound.bgmSource.clip.name);
        scene.sound.PlayBgm("default_forest", soundManger_clipState.BGM);
        Assert.Equal("default_forest", scene.sound.bgmSource.clip.name);
        scene.sound.PlaySe("table", soundManger_clipState.SE);
        // An unknown sound name must not throw, which Dispose checks in the log.
        scene.sound.PlaySe("no_such_sound", soundManger_clipState.SE);
        Do("wait 1");
        Assert.Contains(scene.sound.seSources, s => s.played.Contains("table"));
    }

    [Fact]
    public void A_dollar_purchase_is_reported_in_dollars()
    {
        // The analytics component is made by hand on its own object, outside the game's scene.
        var adbrix = new GameObject("Anaritics").AddComponent<valsara.common.analytics.anaritics_adbrix_iOS>();
        adbrix.selectIAPContent("IAP_ChooseContent", "coin_1", "coin", "coin_1", 1, "USD", 1);
        adbrix.startBuyIAP("IAP_StartBuy", "USD", 1);
        adbrix.completeBuyIAP("IAP_CompleteBuy", "order_1", "USD", 1);
        Assert.Contains("Purchase order_1 coin_1 1 US_USD", AdBrixPluginIOS.calls);
    }
}
