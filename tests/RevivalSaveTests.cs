using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Revival after a death, and a life saved on focus loss or quit, then continued or restarted.
/// </summary>
public class RevivalSaveTests
{
    private const string Page = "GameRoot/Canvas/PlayingPage/PlayingUI(Clone)";
    private const string Tap = "tap " + Page + "\nwait 0.5\n";
    private const string Dialog = Page + "/Revival(Clone)/Bg/";
    private const string Saved = "GameRoot/Canvas/LoginPage/LoadSavedBg";
    private const string Access = "tap GameRoot/Canvas/LoginPage/Access\n";
    private const string ChoseBtn = "GameRoot/Canvas/LoginPage/ChoseWorldBg/ChoseBtn";
    private const string Yes = "tap " + Page + "/Content/ScrollView/Viewport/Content/MsgClass_Btn(Clone)/Ctrl/Yes_Btn\nwait 0.5\n";

    /// <summary>From the talent page to the first age of a new life.</summary>
    private const string NewLife = "tap GameRoot/Canvas/TalentPage/ScrollView/Viewport/Content/TalentCard(Clone)[0]/Box\n"
        + "tap GameRoot/Canvas/TalentPage/ConfirmBtn\ntap GameRoot/Canvas/PropertyPage/StartBtn\nwait 0.5\n";

    /// <summary>A new player of the old package (straight to the xiuxian talents) to age 5.</summary>
    private const string ToAge5 = Access + NewLife + Tap + Tap + Yes + Tap;

    /// <summary>Age 6 plays the awakening animation, which holds taps for 3.5 s.</summary>
    private const string ToAge7 = ToAge5 + Tap + "wait 3.5\n" + Tap;

    [Fact]
    public void DeathInWorld2OffersRevivalOnceALife()
    {
        using (GameRun game = new GameRun())
        using (TestServer server = Server(game, "0", "2001007", "2001010", "2001011:phy=3"))
        {
            game.Server = server.Url;
            string[] screens = game.Play(ToAge7 + "screen\ntap " + Dialog + "Button_2\nwait 0.5\nscreen\n" + Tap + "screen\n", "Main", "OldPackage").Screens();
            Assert.Contains(Dialog + "Text: 走火入魔", screens[1]);
            Assert.Contains("Text/Title: 8岁：", screens[2]);
            Assert.Contains("Text/Content: 你突破到了筑基期。【你在此阶段复活成功】", screens[2]);
            Assert.DoesNotContain("Revival(Clone)", screens[2]);
            // The next death, not in DeadIdList either, ends the life: one revival a life.
            Assert.Contains("Text/Content: 你误入上古禁地", screens[3]);
            Assert.DoesNotContain("Revival(Clone)", screens[3]);
            Assert.Contains(Page + "/Content/EndView/Btn_2", screens[3]);
            // After the revival each card shows the numbers with its own event's fields (age 9: phy +3).
            int Phy(string screen) => int.Parse(Regex.Match(screen, "Title/phy/Num: (\\d+)").Groups[1].Value);
            Assert.Equal(Phy(screens[2]) + 3, Phy(screens[3]));
        }
        foreach (string end in new[] { "tap " + Dialog + "Button_1", "ad error" })
        {
            using (GameRun game = new GameRun())
            using (TestServer server = Server(game, "0", "2001007"))
            {
                game.Server = server.Url;
                string output = game.Play(ToAge7 + "screen\n" + end + "\nwait 0.5\nscreen\n", "Main", "OldPackage");
                Assert.Contains(Dialog + "Button_1", output.Screens()[1]);
                Assert.DoesNotContain("Revival(Clone)", output.Screens()[2]);
                Assert.Contains(Page + "/Content/EndView/Btn_2", output.Screens()[2]);
                Assert.Single(Regex.Matches(output, "玩家死亡，游戏结束"));
                Assert.Equal("", game.Read("PlayingSaveData.dat"));
            }
        }
    }

    [Fact]
    public void DeathInWorld1OrInDeadIdListEndsAtOnce()
    {
        foreach (string scene in new[] { "NewFantasyWorld", "Main" })
        {
            using (GameRun game = new GameRun())
            using (TestServer server = Server(game, "2001008", "2001007", "1001007"))
            {
                game.Server = server.Url;
                bool fantasy = scene == "NewFantasyWorld";
                string life = fantasy ? ToAge7.Replace("[0]/Box", "[0]/Button").Replace("PropertyPage/", "PropertyPage_F/") : ToAge7;
                string[] args = fantasy ? new[] { scene } : new[] { scene, "OldPackage" };
                string last = game.Play(life + "screen\n", args).Screens()[1];
                Assert.Contains(fantasy ? "Text/Content: 你误触禁咒" : "Text/Content: 你急于求成", last);
                Assert.DoesNotContain("Revival(Clone)", last);
                Assert.Contains(Page + "/Content/EndView/Btn_2", last);
            }
        }
    }

    [Fact]
    public void SavedLifeContinuesOrRestarts()
    {
        using (GameRun game = new GameRun())
        // Age 5 asks a choice that leads back to the once-a-life event seen after age 4's yes.
        using (TestServer server = Server(game, "0", "2101001:ismain=1", "2001005:yes=再访-2101001", "2001005:no=再访-2101001"))
        {
            game.Server = server.Url;
            game.Play(ToAge5 + "quit\n", "Main", "OldPackage");
            string save = game.Read("PlayingSaveData.dat");
            string seen = game.Read("TempData.dat");
            Assert.Contains("\"atYear\":5", save);
            Assert.Equal("[2001004,2101001]", seen);

            string[] screens = game.Play(Access + "screen\ntap " + Saved + "\nscreen\n" + Access + "tap " + Saved + "/Content/Ctr/Continue\nscreen\nfocus off\n", "Main", "OldPackage").Screens();
            Assert.Contains("[button] " + Saved + "/Content/Ctr/Continue", screens[1]);
            Assert.DoesNotContain(Saved, screens[2]);
            Assert.Contains("Text/Title: 5岁：", screens[3]);
            Assert.Contains("Yes_Btn/Text: 再访", screens[3]);
            Assert.Contains(Page + "/Title/wit/Num: 2", screens[3]);
            // World, age, attributes and talents come back as saved, and so are saved again.
            Assert.Equal(save, game.Read("PlayingSaveData.dat"));
            Assert.Equal(seen, game.Read("TempData.dat"));
            // The once-a-life event stays gone: the choice finds no event left.
            Assert.Contains("事件2101001为空", game.Play(Access + "tap " + Saved + "/Content/Ctr/Continue\nwait 0.5\n" + Yes + "screen\n", "Main", "OldPackage"));

            game.Write("PlayingSaveData.dat", save);
            Assert.Contains("[page] TalentPage", game.Play(Access + "tap " + Saved + "_f/Content/Ctr/Restart\n", "NewFantasyWorld"));
            Assert.Equal("", game.Read("PlayingSaveData.dat"));
            game.Write("PlayingSaveData.dat", save);
            game.Write("TempData.dat", seen);
            string restart = game.Play(Access + "tap " + Saved + "/Content/Ctr/Restart\nscreen\ntap " + ChoseBtn + "\n" + NewLife + Tap + "quit\n", "Main", "OldPackage");
            Assert.Contains("[button] " + ChoseBtn, restart.Screens()[1]);
            // A new life drops the once-a-life ids the restarted one left.
            Assert.Equal("[]", game.Read("TempData.dat"));
        }
    }

    [Fact]
    public void FinishedLifeLeavesNoSave()
    {
        // Without deaths the life ends in victory at 12; with the age 7 death, quit at the dialog.
        foreach (string[] run in new[] { new[] { "2001008", Tap + Tap + Tap + Tap + Tap + "screen\n", "白日飞升" }, new[] { "2001007", "screen\nquit\n", "走火入魔" } })
        {
            using (GameRun game = new GameRun())
            using (TestServer server = Server(game, "0", run[0], "2001011"))
            {
                game.Server = server.Url;
                Assert.Contains(run[2], game.Play(ToAge7 + run[1], "Main", "OldPackage").Screens()[1]);
                // Quit at the dialog saves the death, which the next start drops as finished.
                Assert.Equal(run[0] == "2001007", game.Has("PlayingSaveData.dat"));
                string menu = game.Play(Access + "screen\n", "Main").Screens()[1];
                Assert.Contains("[button] " + ChoseBtn, menu);
                Assert.DoesNotContain(Saved, menu);
                Assert.Equal("", game.Read("PlayingSaveData.dat"));
            }
        }
    }

    /// <summary>
    /// The shipped server data in the save folder with this delid and world events changed: "id"
    /// drops an event, "id:field=value" sets a field.
    /// </summary>
    private static TestServer Server(GameRun game, string delid, params string[] edits)
    {
        string dir = TestServer.DataCopy();
        JsonNode version = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "version.json")));
        version["data"][0]["delid"] = delid;
        File.WriteAllText(Path.Combine(dir, "version.json"), version.ToJsonString());
        foreach (string world in new[] { "Xiuxian.dat", "Magic.dat" })
        {
            JsonNode root = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, world)));
            JsonArray events = root["data"].AsArray();
            foreach (string[] edit in edits.Select(e => e.Split(':', '=')))
            {
                JsonNode item = events.FirstOrDefault(e => e["id"].ToString() == edit[0]);
                if (item != null && edit.Length == 1)
                {
                    events.Remove(item);
                }
                else if (item != null)
                {
                    item[edit[1]] = edit[2];
                }
            }
            File.WriteAllText(Path.Combine(dir, world), root.ToJsonString());
        }
        return new TestServer(dir);
    }
}

internal static class ScreenText
{
    /// <summary>What each `screen` printed; [0] is what came before the first.</summary>
    public static string[] Screens(this string output)
    {
        return output.Split("> screen").Select(s => s.Split("\n> ")[0]).ToArray();
    }
}
