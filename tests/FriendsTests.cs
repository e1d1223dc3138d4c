/*
 * Tests the companion page through the console: OldPlayer lets a first start write the saves and
 * then edits them with Edit, Drag builds a drag-and-drop followed by a screen dump, and Saved
 * reads a number back from Player.sav or from the first companion in FriendsShip.sav. Each Play is
 * a new process, so a second Play in one test is a new start that loads the edited saves.
 */
using System;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

public class FriendsTests
{
    private const string Page = "GameRoot/Canvas/FriendsShip";
    private const string Open = "tap GameRoot/Canvas/LoginPage/FriendShip\n";
    /// <summary>
    /// pos reports whether the gold text under the FriendShip button is active; tests send it
    /// before opening the page.
    /// </summary>
    private const string Gold = "pos GameRoot/Canvas/LoginPage/FriendShip/FriendsShipGoldText\n";

    /// <summary>A first start writes the saves; then the energy and companion 0's "field=value" pairs.</summary>
    private static GameRun OldPlayer(int energy, params string[] companion)
    {
        GameRun game = new GameRun();
        game.Play("quit\n");
        Edit(game, "Player.sav", p => p["unExperience"] = energy);
        Edit(game, "FriendsShip.sav", f =>
        {
            foreach (string pair in companion)
            {
                // Each pair is split at '=' and its value parsed as an int, so only whole-number
                // fields of companion 0 can be set this way.
                f["friendsList"][0][pair.Split('=')[0]] = int.Parse(pair.Split('=')[1]);
            }
        });
        return game;
    }

    private static void Edit(GameRun game, string file, Action<JsonNode> edit)
    {
        JsonNode node = JsonNode.Parse(game.Read(file));
        edit(node);
        game.Write(file, node.ToJsonString());
    }

    private static string Drag(int item, string target = "GiftTarget")
    {
        // In these tests Item1 costs 50 energy (1000 to 950) and Item0 costs 10 (50 to 40).
        return "drag " + Page + "/Main/GiftPanel/GiftList/ScrollView/Viewport/Content/Item" + item + " " + Page + "/" + target + "\nscreen\n";
    }

    private static int Saved(GameRun game, string file, string field)
    {
        JsonNode node = JsonNode.Parse(game.Read(file));
        // Player.sav fields sit at the root; FriendsShip.sav fields are read from the first
        // companion in friendsList.
        return (int)(file == "Player.sav" ? node : node["friendsList"][0])[field];
    }

    [Fact]
    public void OpeningRepairsTheDayAndShowsTheCompanion()
    {
        using (GameRun game = OldPlayer(0, "giftNumber=1", "giftNumberMax=2", "localLevel=3", "localLevelHaveFavorability=7", "localLevelAllFavorability=25"))
        {
            // screens[0] is what came before the first screen command, here the pos answer given
            // on the main menu.
            string[] screens = game.Play(Gold + Open + "screen\ntap " + Page + "/CloseBtn\nscreen\n").Split("> screen");
            Assert.Contains("not active: GameRoot/Canvas/LoginPage/FriendShip/FriendsShipGoldText", screens[0]);
            Assert.Contains(Page + "/Level: 好感等级：3", screens[1]);
            Assert.Contains(Page + "/Favour: 好感度：7/25", screens[1]);
            // The saved 1 gift out of a maximum of 2 opens as 3 of 3, and the repaired maximum is
            // saved.
            Assert.Contains(Page + "/GiftNumber: 剩余礼物：3/3", screens[1]);
            Assert.Equal(3, Saved(game, "FriendsShip.sav", "giftNumberMax"));
            Assert.DoesNotContain(Page + "/", screens[2]);
        }
    }

    [Fact]
    public void GiftOnTheTargetPaysEnergyAndRaisesFavourToLevelFive()
    {
        using (GameRun game = OldPlayer(1000, "localLevel=4", "localLevelAllFavorability=30"))
        {
            string effect = "pos " + Page + "/Main/GiftPanel/GiftEffect(Clone)\n";
            string output = game.Play(Open + Drag(1) + effect + "wait 1\n" + effect);
            Assert.Contains(Page + "/Level: 好感等级：5", output);
            // Level 4, with a target of 30, becomes level 5 at 0/35 after one gift.
            Assert.Contains(Page + "/Favour: 好感度：0/35", output);
            Assert.Contains(Page + "/GiftNumber: 剩余礼物：2/3", output);
            Assert.Contains(Page + "/EndPos/Text: 30", output);
            Assert.Contains("GiftEffect(Clone) at", output);
            Assert.Contains("no object at " + Page + "/Main/GiftPanel/GiftEffect(Clone)", output);
            Assert.Equal(950, Saved(game, "Player.sav", "unExperience"));
            Assert.Equal(1, Saved(game, "FriendsShip.sav", "levelStage"));
            Assert.Equal(1, Saved(game, "FriendsShip.sav", "localUnlockTalent"));
        }
    }

    [Fact]
    public void LevelThirteenLocksTwoTalentPicksFromTheNextStart()
    {
        using (GameRun game = OldPlayer(1000, "localLevel=12", "localLevelHaveFavorability=65", "localLevelAllFavorability=70", "levelStage=1", "localUnlockTalent=1"))
        {
            // Item0 lifts favour from 65 of 70 into level 13 and a second unlocked talent.
            Assert.Contains(Page + "/Level: 好感等级：13", game.Play(Open + Drag(0)));
            Assert.Equal(2, Saved(game, "FriendsShip.sav", "localUnlockTalent"));
            string card = "tap GameRoot/Canvas/TalentPage/ScrollView/Viewport/Content/TalentCard(Clone)[{0}]/Box\n";
            // A second Play is a new start: it enters a world and taps the boxes of the first
            // three talent cards, and two of them show a lock text.
            string output = game.Play("tap GameRoot/Canvas/LoginPage/Access\ntap GameRoot/Canvas/LoginPage/ChoseWorldBg/ChoseBtn\n"
                + string.Format(card, 0) + string.Format(card, 1) + string.Format(card, 2) + "screen\n");
            Assert.Equal(2, Regex.Matches(output, "/Box/IsLocked/Text: ").Count);
        }
    }

    [Fact]
    public void MissedOrUnaffordableGiftsChangeNothing()
    {
        using (GameRun game = OldPlayer(50, "giftNumber=1"))
        {
            // Energy equal to the price, a drop beside the target, then the one gift, then none left.
            string copy = Page + "/Main/GiftPanel/Item0(Clone)";
            // Screens follow Item1 with only its price of 50 (refused), a drop on Level instead of
            // the target, one Item0 gift, and a drag with no gifts left.
            string[] screens = game.Play(Open + Drag(1) + Drag(0, "Level") + "pos " + copy + "\n" + Drag(0) + Drag(0)).Split("> screen");
            Assert.Contains(Page + "/GiftNumber: 剩余礼物：1/3", screens[2]);
            Assert.Contains("no object at " + copy, screens[2]);
            Assert.Contains(Page + "/Favour: 好感度：5/10", screens[3]);
            // Only the Item0 gift was paid: 50 − 10 = 40.
            Assert.Equal(40, Saved(game, "Player.sav", "unExperience"));
            Assert.Equal(0, Saved(game, "FriendsShip.sav", "giftNumber"));
        }
    }

    [Fact]
    public void UnreadableCompanionAndWorldSavesAreWrittenAgainAtStart()
    {
        using (GameRun game = OldPlayer(0, "giftNumber=0"))
        {
            // An old update time makes this start a new day.
            Edit(game, "Player.sav", p => p["upDateTime"] = new DateTime(2020, 1, 1).ToString());
            // A lone brace cannot be parsed; the start must write both files again with their
            // defaults, 3 gifts and advGiveNum 5.
            game.Write("FriendsShip.sav", "{");
            game.Write("ChoseWorld.sav", "{");
            string output = game.Play(Open + "screen\n");
            Assert.DoesNotContain("NullReferenceException", output);
            Assert.Contains(Page + "/GiftNumber: 剩余礼物：3/3", output);
            Assert.Equal(3, Saved(game, "FriendsShip.sav", "giftNumber"));
            Assert.Equal(5, (int)JsonNode.Parse(game.Read("ChoseWorld.sav"))["advGiveNum"]);
        }
    }

    [Fact]
    public void AStartAfterTheSavedDayResetsTheDailyCountsAndGiftsAndLockTwoGildsTheButton()
    {
        using (GameRun game = OldPlayer(0, "giftNumber=0"))
        {
            Edit(game, "Player.sav", p =>
            {
                p["upDateTime"] = new DateTime(2020, 1, 1).ToString();
                p["resetUnmber"] = 0;
                p["upDateTalentsCount"] = 7;
            });
            Edit(game, "ChoseWorld.sav", c => c["advGiveNum"] = 0);
            Edit(game, "FriendsShip.sav", f => f["friendsList"][1]["whetherLock"] = 2);
            // Companion 1 with whetherLock 2 makes the gold text active, unlike the first test,
            // where pos found it not active.
            string output = game.Play(Gold + Open + "screen\n");
            Assert.Contains("FriendsShipGoldText at", output);
            Assert.Contains(Page + "/GiftNumber: 剩余礼物：3/3", output);
            Assert.Equal(3, Saved(game, "FriendsShip.sav", "giftNumber"));
            // The new day restores resetUnmber to 1, upDateTalentsCount to 0 and advGiveNum to 5.
            Assert.Equal(1, Saved(game, "Player.sav", "resetUnmber"));
            Assert.Equal(0, Saved(game, "Player.sav", "upDateTalentsCount"));
            Assert.Equal(5, (int)JsonNode.Parse(game.Read("ChoseWorld.sav"))["advGiveNum"]);
        }
    }
}
