/*
 * Plays whole lives through GameRun console scripts and checks the printed screen dumps. Road
 * builds the start and tap sequences. Each output is split on the echoed "> screen", so screens[0]
 * is everything before the first screen command and screens[i] is what followed the i-th one.
 * Event and Road.Worlds replace both worlds' events with generated ones, while TestServer answers
 * everything else. After a run, the save files are read back through the GameRun to check what a
 * choice, a death or a victory left on disk.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class LifeTests
{
    /// <summary>An event of each world at this age; a choice when yes is given.</summary>
    private static string Event(int years, string yes = "") => string.Join(",", new[] { 1000001, 2000001 }.Select(pid =>
        $"{{\"id\":{pid + years},\"pid\":{pid},\"years\":{years},\"type\":\"0\",\"ismain\":0,\"content\":\"事{years}\",\"yes\":\"{yes}\",\"no\":\"{yes}\",\"author\":\"\",\"picture\":\"0\"}}"));

    /// <summary>
    /// Regex.Escape makes part literal, so paths with parentheses such as MsgClass(Clone) are
    /// counted as written; matches don't overlap.
    /// </summary>
    private static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void TapsDrawEventsAChoiceWaitsOnceAndSilentEventsKeepTheirRules()
    {
        using GameRun game = new GameRun();
        string taps = Road.Times(6, $"tap {Road.P}\nwait 0.5\n");
        // Screen 1 follows the start, screen 2 two page taps, screen 3 six more taps, and screen 4
        // the yes answer and six more taps.
        string[] screens = game.Play(Road.Start() + $"screen\nwait 0.5\ntap {Road.P}\ntap {Road.P}\nscreen\n" + taps
            + $"screen\ntap {Road.Yes}\nwait 0.5\n" + taps + "screen\n").Split("> screen");
        Assert.Contains("Title/str/Num: 0", screens[1]);
        Assert.Equal(2, Count(screens[2], "MsgClass(Clone)/Text/Title"));
        Road.Has(screens[2], "Title: 2岁：", "Content: 你每天跟着父亲上山砍柴，身子骨结实了不少。", "Title/str/Num: 1", "Title/mag/Num: 1");
        // The last Content line of screen 3 must end with the offer, so the six taps after the
        // choice card drew nothing past it.
        Assert.EndsWith("一位老道路过村口，说你有仙缘，要收你为徒。", screens[3].Split('\n').Last(l => l.Contains("Content:")));
        Assert.Contains("Title/lick/Num: 1", screens[3]);
        Road.Has(screens[4], "Clicked_Text/Text: 拜师", "Content: 你随老道上山，学会了引气入体。", "Title: 6岁：");
        // After answering, the offer text is still there only once.
        Assert.Equal(1, Count(screens[4], "一位老道"));
        // The concatenated screens never contain this text at all.
        Assert.Equal(0, Count(string.Concat(screens), "冥冥之中"));
        // After the choice, TempData.dat holds a one-id list with 2001004.
        Assert.Equal("[2001004]", game.Read("TempData.dat"));
        using GameRun other = new GameRun();
        // Replace turns Yes_Btn into No_Btn, the only Yes in the path, so a second fresh run
        // answers no and gets the other outcome.
        Road.Has(other.Play(Road.Start() + taps + $"tap {Road.Yes.Replace("Yes", "No")}\nscreen\n"), "Clicked_Text/Text: 留在家中", "Content: 你谢绝了老道，留在家中读书识字。");
    }

    [Fact]
    public void ADeathEndsTheLife()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        // Life(20) looks at HuManLose after every page tap, so a look after the death prints it as
        // shown. The closing taps open the end view's first button and look at the OverBg it
        // brings.
        string output = game.Play(Road.Start() + Road.Life(20, "look GameRoot/Canvas/HuManLose\n")
            + $"screen\ntap {Road.P}/Content/EndView/Btn_1\nlook {Road.P}/OverGame(Clone)/OverBg\nscreen\n");
        Road.Has(output, "HuManLose shown", "EndView/Btn_2", "Modal(Clone)/Bg/Title: 魂飞魄散", "Modal(Clone)/Bg/Content: 10",
            "Umeng Analytics.Event(ysj_stage, {xiuxian=})", "OverText: 享年：9岁\\n魂飞魄散\\n身死道消", "OverBg shown image=OverBg1");
        // PlayingNum in ChoseWorld.sav counts the finished run, and the running save is gone.
        Assert.Contains("\"PlayingNum\": 1", game.Read("ChoseWorld.sav"));
        Assert.False(game.Has("PlayingSaveData.dat"));
    }

    [Fact]
    public void AVictoryEndsTheLifeAndTheMenuStartsAnother()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        string over = Road.P + "/OverGame(Clone)/OverBg";
        string music = "look GameRoot/Canvas\n";
        // Start(10) differs from Start() only by ten agreement taps, each drawing a random number.
        // After the win the script goes back through ReturnBtn and Btn_2 and plays a second life.
        string output = game.Play(music + Road.Start(10) + music + Road.Life(20, "look GameRoot/Canvas/HuManWin\n")
            + $"tap {Road.P}/Content/EndView/Btn_1\nlook {over}\nscreen\ntap {over}/ReturnBtn\nscreen\ntap {Road.P}/Content/EndView/Btn_2\n"
            + music + Road.Start() + Road.Life());
        // The menu music plays on the menu, stops for a run and plays again back on the menu.
        Assert.Matches("(?s)Canvas shown playing.+Canvas shown silent.+Canvas shown playing", output);
        string[] screens = output.Split("> screen");
        Road.Has(screens[0], "HuManWin shown", "OverBg shown image=OverBg0");
        Road.Has(screens[1], "Modal(Clone)/Bg/Title: 大魔导师", "OverText: 享年：10岁\\n大魔导师\\n飞升成功");
        Assert.DoesNotContain("OverText", screens[2]);
        // Screen 2 follows ReturnBtn: there is no OverText, and Btn_2 leads to LoginPage, then to
        // a new PlayingPage whose life reaches the game-over text.
        Assert.Matches("(?s)EndView/Btn_2\\n\\[page\\] LoginPage.+\\[page\\] PlayingPage.+游戏结束", screens[2]);
        // Two finished runs give PlayingNum 2.
        Assert.Contains("\"PlayingNum\": 2", game.Read("ChoseWorld.sav"));
        Assert.False(game.Has("PlayingSaveData.dat"));
    }

    [Fact]
    public void PastTwentyCardsTheOldestGoAndAMissingChoiceBreaksTheLife()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        // Ages 1 to 21 carry plain events, and age 22 carries a choice whose answer points at
        // event 42, which neither world has.
        Road.Worlds(game, string.Join(",", Enumerable.Range(1, 21).Select(y => Event(y))) + "," + Event(22, "是-42"));
        string[] screens = game.Play(Road.Start() + Road.Life(21) + "screen\n" + Road.Life(2) + "screen\n").Split("> screen");
        // After 21 ages only 11 cards remain, ages 11 to 21.
        Assert.Equal(11, Count(screens[1], "MsgClass(Clone)/Text/Title"));
        Road.Has(screens[1], "Title: 11岁：", "Title: 21岁：");
        Road.Has(screens[2], "Clicked_Text/Text: 是", "Content: 【BUG警告：事件42为空，无法继续，请联系官方人员修改】",
            "Modal(Clone)/Bg/Title: 意外的死亡", "EndView/Btn_1");
    }

    [Fact]
    public void AnEmptyLibraryOpensTheErrorAndItsButtonReloads()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        // Both cached libraries are empty, with version 99.
        Road.Worlds(game, "");
        string output = game.Play(Road.Start() + "screen\ntap GameRoot/Canvas/ErrorDialog/Bg/Button\nwait 3\nscreen\n");
        Road.Has(output, "ErrorDialog/Bg/Title: 事件库有更新，请更新事件库", "ErrorDialog/Bg/Content: 当前版本：1.1.5\\n当前事件库：");
        Assert.Matches("(?s)ErrorDialog/Bg/Button\\n\\[page\\] Loading.+\\[page\\] LoginPage", output);
        Assert.DoesNotContain("ErrorDialog", output.Split("> screen")[2]);
        Assert.DoesNotContain("Application.Quit", output);
        // After the reload, Xiuxian.dat holds data containing id 2001001 instead of the empty
        // library.
        Assert.Contains("2001001", game.Read("Xiuxian.dat"));
    }
}
