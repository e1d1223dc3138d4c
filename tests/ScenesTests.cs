/*
 * Each test scripts a game run against a fresh local test server and checks the printed screens,
 * the save files and the requests the server received. The script is a string of commands, such as
 * taps on scene paths, waits, `screen` dumps and `focus off`. The extra arguments to `Play` choose
 * the scene and package flags. A test may play several times on one `GameRun`, so files written by
 * one run, such as a save, are read by the next.
 */
using System.Linq;
using Xunit;

public class ScenesTests
{
    private const string Menu = "GameRoot/Canvas/LoginPage/";
    private const string Cards = "GameRoot/Canvas/TalentPage/ScrollView/Viewport/Content/TalentCard(Clone)";
    private const string Life = "GameRoot/Canvas/PlayingPage/PlayingUI(Clone)";

    [Fact]
    public void FantasyWorldPlaysAWholeLifeOnItsOwnParts()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            // Request count before the runs, so that the check at the end skips requests the
            // server had already recorded.
            int seen = GameServer.Requests.Count;
            // Picks the first card, starts the life and taps one age; `focus off` then leaves a
            // save, which the next run continues.
            string start = game.Play("tap " + Menu + "Access\nscreen\ntap " + Cards + "[0]/Button\ntap GameRoot/Canvas/TalentPage/ConfirmBtn\n"
                + "screen\ntap GameRoot/Canvas/PropertyPage_F/StartBtn\nwait 1\ntap " + Life + "\nscreen\nfocus off\n", "NewFantasyWorld");
            Assert.Contains("[page] TalentPage", start);
            Assert.DoesNotContain("ChoseWorldBg", start);
            Assert.Contains(Cards + "/Button/Text: 魔力亲和", start);
            Assert.Contains("[button] GameRoot/Canvas/PropertyPage_F/StartBtn", start);
            Assert.Contains("MsgClass(Clone)/Text/Content: 你出生在魔法王国边境的一座小镇。", start);
            Assert.True(game.Has("PlayingSaveData.dat"));

            // The second run continues that save through the fantasy-world `LoadSavedBg_f` button.
            string play = "tap " + Menu + "Access\nscreen\ntap " + Menu + "LoadSavedBg_f/Content/Ctr/Continue\n";
            // Each of the eight passes waits 3.5 s, taps the page to advance the age and taps the
            // choice's Yes button. The checks below expect the life to end in death at age 7.
            for (int i = 0; i < 8; i++)
            {
                play += "wait 3.5\ntap " + Life + "\ntap " + Life + "/Content/ScrollView/Viewport/Content/MsgClass_Btn(Clone)/Ctrl/Yes_Btn\n";
            }
            // Btn_1 shows the end screen; Btn_2 goes back to the menu, where Strengthen opens the
            // experience page.
            play += "tap " + Life + "/Content/EndView/Btn_1\nscreen\ntap " + Life + "/Content/EndView/Btn_2\ntap " + Menu + "Strengthen\nscreen\n";
            string output = game.Play(play, "NewFantasyWorld");
            Assert.Contains("[button] " + Menu + "LoadSavedBg_f/Content/Ctr/Continue", output);
            Assert.Contains("GameRoot/Dialogs/Modal_F(Clone)/Bg/Title: 禁咒反噬", output);
            Assert.Contains(Life + "/OverGame_F(Clone)/OverBg/OverText: 享年：7岁\\n禁咒反噬\\n身死道消", output);
            Assert.Contains("GameRoot/Canvas/ExperiencePage/UEbox/GameObject/Font/Text: 灵元：0", output);
            Assert.Contains("[button] GameRoot/Canvas/ExperiencePage/Box/ReturnUpBtn", output);
            Assert.DoesNotContain("Exception", output);
            // No reward-switch request may be posted while this world is played.
            Assert.DoesNotContain("POST /app/rawardswitch/", GameServer.Requests.Skip(seen));
        }
    }

    [Fact]
    public void HongKongReadsItsOwnFilesAndShowsTraditionalTexts()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            int seen = GameServer.Requests.Count;
            // Opens the experience page and returns, then goes through world choice to the talent
            // cards, dumping each screen.
            string output = game.Play("tap " + Menu + "Strengthen\nscreen\ntap GameRoot/Canvas/ExperiencePage/Title/ReturnUpBtn\n"
                + "tap " + Menu + "Access\ntap " + Menu + "ChoseWorldBg/ChoseBtn\nscreen\n", "HK");
            Assert.Contains("ExperiencePage/Title/UnusedExperience: 靈元：0", output);
            Assert.Contains("ExperiencePage/ProgressBarAndText/ResetText/Image/Text: 重置次數：1/1", output);
            Assert.Contains(Cards + "/Box/Button/Text: 過目不忘", output);
            Assert.DoesNotContain("POST /app/version/", GameServer.Requests.Skip(seen));
        }
    }

    [Fact]
    public void OldPackageSendsANewPlayerStraightToXiuxianAndUnlocksAnOldPlayersSecondCompanion()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            string output = game.Play("tap " + Menu + "Access\nscreen\n", "Main", "OldPackage");
            Assert.Contains(Cards + "/Box/Button/Text: 天生神力", output);
            Assert.DoesNotContain("ChoseWorldBg", output);
            // A new player under OldPackage gets no friends save from this run.
            Assert.False(game.Has("FriendsShip.sav"));
        }
        using (GameRun game = new GameRun())
        {
            // A run with an empty script only starts the game, which writes the default friends
            // save.
            game.Play("");
            // Spaces are removed but newlines are kept, so the match depends only on the line
            // layout.
            string friends = game.Read("FriendsShip.sav").Replace(" ", "");
            // Sets companion 1's whetherLock from 0 to 2; the OldPackage start must set it back to
            // 0.
            game.Write("FriendsShip.sav", friends.Replace("\"id\":1,\n\"whetherLock\":0", "\"id\":1,\n\"whetherLock\":2"));
            game.Play("", "Main", "OldPackage");
            Assert.Contains("\"id\":1,\n\"whetherLock\":0", game.Read("FriendsShip.sav").Replace(" ", ""));
        }
    }

    [Fact]
    public void TestPackagePostsTheDeviceReportAndBaiBaoHidesTheTextBox()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            int seen = GameServer.Requests.Count;
            string output = game.Play("screen\n", "Main", "isTestPackage", "BaiBao");
            Assert.Contains("\"osType\":1", output);
            // The posted report must carry the same id that the game wrote to `device_id`.
            Assert.Contains("\"deviceId\":\"" + game.Read("device_id").Trim() + "\"", output);
            Assert.Contains("POST /app/uservisitors/", GameServer.Requests.Skip(seen));
            Assert.DoesNotContain(Menu + "TextBox", output);
        }
    }
}
