/*
 * Road turns a new run and a life into GameRun console scripts and holds the parsers that read
 * talent names and locks back out of a screen dump; LifeTests uses it too. NewRunTests walks the
 * run's start: the world choice and talent draw after Access, and the resume offer when a save
 * exists. It then covers picking and locking cards up to the limit of three, refreshing,
 * confirming, and the first event. Save files written through GameRun before Play set trained
 * attributes, refresh counts, unlock counts and cached tables, so the expected numbers can be
 * traced to those texts.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Console commands of a new run and a life, for NewRunTests and LifeTests.
/// </summary>
static class Road
{
    public const string C = "GameRoot/Canvas/";
    public const string Card = C + "TalentPage/ScrollView/Viewport/Content/TalentCard(Clone)";
    public const string P = C + "PlayingPage/PlayingUI(Clone)";
    public const string Yes = P + "/Content/ScrollView/Viewport/Content/MsgClass_Btn(Clone)/Ctrl/Yes_Btn";
    public const string Go = "tap " + C + "TalentPage/ConfirmBtn\ntap " + C + "PropertyPage/StartBtn\n";

    /// <summary>
    /// Repeats s n times; an n of 0 gives an empty string.
    /// </summary>
    public static string Times(int n, string s) => string.Concat(Enumerable.Repeat(s, n));

    /// <summary>
    /// Adds one tap per card index in the given order, and the order decides which picks get locks.
    /// </summary>
    public static string Pick(params int[] cards) => string.Concat(cards.Select(i => $"tap {Card}[{i}]/Box\n"));

    /// <summary>Agreement taps (each draws a random number), Access, the world's button.</summary>
    public static string Talents(int agr = 0) => Times(agr, "tap " + C + "LoginPage/TextBox/Ctrl/AgrBtn\n")
        + $"tap {C}LoginPage/Access\ntap {C}LoginPage/ChoseWorldBg/ChoseBtn\n";

    /// <summary>
    /// Picks the first drawn card, so every run built this way starts with one talent.
    /// </summary>
    public static string Start(int agr = 0) => Talents(agr) + Pick(0) + Go;

    /// <summary>Taps through a life saying yes; "then" after each tap.</summary>
    public static string Life(int n = 20, string then = "") => Times(n, $"tap {P}\n{then}wait 0.5\ntap {Yes}\n");

    /// <summary>
    /// Writes one version into both world fields and 99 into both talent fields.
    /// </summary>
    public static void Config(GameRun g, string world) => g.Write("Config.dat",
        $"{{\"version\":\"{world}\",\"MagicVersion\":\"{world}\",\"XiuXianTalentVersion\":\"99\",\"MagicTalentVersion\":\"99\"}}");

    /// <summary>Both worlds cached with these events, newer than the server's.</summary>
    public static void Worlds(GameRun g, string events)
    {
        Config(g, "99");
        // Both worlds get the same events, so either world choice plays them.
        g.Write("Xiuxian.dat", "{\"data\":[" + events + "]}");
        g.Write("Magic.dat", "{\"data\":[" + events + "]}");
    }

    /// <summary>
    /// Player.sav gets four distinct attributes (10, 20, 30, 40), so each can be traced on screen,
    /// plus the given refresh count.
    /// </summary>
    public static void Trained(GameRun g, int refreshes = 0) => g.Write("Player.sav",
        "{\"powerAtt\":10,\"wisdomAtt\":20,\"physiqueAtt\":30,\"familyAtt\":40,\"upDateTime\":\"" + new DateTime(2099, 12, 31) + "\",\"upDateTalentsCount\":" + refreshes + "}");

    /// <summary>
    /// Card names in screen order, read from each card's button text.
    /// </summary>
    public static string[] Names(string screen) => Regex.Matches(screen, "Box/Button/Text: (.+)").Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Lock labels in screen order, not pick order.
    /// </summary>
    public static string[] Locked(string screen) => Regex.Matches(screen, "IsLocked/Text: (.+)").Select(m => m.Groups[1].Value).ToArray();

    /// <summary>
    /// Every part must occur in the text, and Assert.All reports each missing part.
    /// </summary>
    public static void Has(string text, params string[] parts) => Assert.All(parts, p => Assert.Contains(p, text));
}

public class NewRunTests
{
    [Fact]
    public void AccessOpensTheWorldChoiceThenThatWorldsTalents()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        // Talents() stops on the talent page after the world is chosen.
        string output = game.Play(Road.Talents() + "screen\n");
        Assert.Contains("随机世界：1", output);
        string table = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "XiuXianTalents.dat"));
        // Names are matched with their quotes so a short name inside a longer one doesn't count;
        // exactly ten must come from the served table.
        Assert.Equal(10, Road.Names(output).Count(n => table.Contains("\"" + n + "\"")));
    }

    [Fact]
    public void AccessWithASavedRunOpensLoadSavedBg()
    {
        using GameRun game = new GameRun();
        // The save nests its run data as a JSON string, hence the escaped quotes; with it present,
        // Access offers Continue instead of the world choice.
        game.Write("PlayingSaveData.dat", "{\"data\":\"{\\\"type\\\":\\\"0\\\"}\"}");
        string output = game.Play("tap GameRoot/Canvas/LoginPage/Access\nscreen\n");
        Assert.Contains("LoadSavedBg/Content/Ctr/Continue", output);
        Assert.DoesNotContain("ChoseBtn", output);
    }

    [Fact]
    public void CardTapsSelectLockAndStopAtThree()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        // The first friend entry has localUnlockTalent 2, and the run shows two locks.
        game.Write("FriendsShip.sav", "{\"friendsList\":[{\"localUnlockTalent\":2},{}]}");
        string look = $"look {Road.Card}[0]/Box/Button\nlook {Road.Card}[0]/Box/Button/Text\n";
        // The script picks cards 5, 3 and 0, then tries a fourth pick (card 7), then taps card 0
        // again to deselect it, with looks reporting the card's image and text color at each step.
        // The life is then played out, and Btn_2 opens a new run whose talent page is the last
        // screen.
        string output = game.Play(Road.Talents() + Road.Pick(5, 3, 0) + look + "screen\n" + Road.Pick(7)
            + "look GameRoot/Canvas/TalentTips\nlook GameRoot/Audio/BackOrTanleAudio\n" + Road.Pick(0) + look
            + Road.Go + Road.Life() + $"tap {Road.P}/Content/EndView/Btn_2\n" + Road.Talents() + "screen\n");
        // Selected card 0 shows TalentIcon4 and text starting RGBA(1.000. The fourth pick fades in
        // TalentTips at an alpha between 0.1 and 0.9 and plays no sound. After deselection the
        // icon is one of 0 to 3 and the color starts at 0.
        Assert.Matches("(?s)Button shown image=TalentIcon4.+Text shown text=RGBA\\(1.000.+TalentTips shown image=none RGBA\\(1.000, 1.000, 1.000, 0.[1-9]"
            + ".+BackOrTanleAudio shown silent.+Button shown image=TalentIcon[0-3].+Text shown text=RGBA\\(0", output);
        string[] screens = output.Split("> screen");
        string[] first = Road.Names(screens[1]);
        // The first two picks, cards 5 and 3, hold the two locks, listed in screen order as 3 then
        // 5; the third pick, card 0, has none.
        Assert.Equal(new[] { first[3], first[5] }, Road.Locked(screens[1]));
        // The next run opens with the locked picks chosen and locked.
        Assert.Equal(new[] { first[5], first[3] }, Road.Locked(screens[2]));
    }

    [Fact]
    public void RefreshSpendsOneRefreshAndDrawsAgain()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        // One refresh is available, and the friend entry gives one lock.
        Road.Trained(game, 1);
        game.Write("FriendsShip.sav", "{\"friendsList\":[{\"localUnlockTalent\":1},{}]}");
        string refresh = "tap GameRoot/Canvas/TalentPage/RefreshBtn\nscreen\n";
        // Picks card 4, refreshes, picks card 2, then refreshes again with none left.
        string[] screens = game.Play(Road.Talents() + "screen\n" + Road.Pick(4) + refresh + Road.Pick(2) + refresh).Split("> screen");
        Assert.NotEqual(Road.Names(screens[1]), Road.Names(screens[2]));
        // The second refresh changes nothing because the count is spent.
        Assert.Equal(Road.Names(screens[2]), Road.Names(screens[3]));
        // The locked pick keeps its card chosen and locked through the refresh; the next pick is not locked.
        Assert.Equal(new[] { Road.Names(screens[1])[4] }, Road.Locked(screens[3]));
        // The spent refresh is saved back as 0.
        Assert.Contains("\"upDateTalentsCount\":0", game.Read("Player.sav"));
    }

    [Fact]
    public void ConfirmNeedsAPickAndShowsTheStartingAttributes()
    {
        using TestServer server = new TestServer();
        using GameRun game = new GameRun { Server = server.Url };
        Road.Trained(game);
        // The worlds get version 0 and the talents 99, keeping the two talents written below.
        Road.Config(game, "0");
        // Two talents identical but for id, each with the values 1 to 8 in its eight attribute
        // fields.
        string talent = "{\"weight\":50,\"str\":1,\"wit\":2,\"msg\":3,\"fam\":4,\"phy\":5,\"lick\":6,\"agi\":7,\"charm\":8,\"id\":";
        game.Write("XiuXianTalents.dat", "{\"data\":[" + talent + "1}," + talent + "2}]}");
        game.Write("MohuanTalents.dat", game.Read("XiuXianTalents.dat"));
        string confirm = "tap GameRoot/Canvas/TalentPage/ConfirmBtn\nscreen\n";
        // Confirms once with no pick, then picks both cards and confirms.
        string[] screens = game.Play(Road.Talents() + confirm + Road.Pick(0, 1) + confirm).Split("> screen");
        Road.Has(screens[1], "QuitText: 请选择1到3个天赋", "[button] GameRoot/Canvas/TalentPage/ConfirmBtn");
        string shown = string.Join(",", Regex.Matches(screens[2], "Attributes/\\w+/Num: (\\d+)").Select(m => m.Groups[1].Value));
        // Each shown value is a base plus both talents. The first four are 10+2×1=12, 20+2×2=24,
        // 30+2×3=36 and 40+2×4=48, from the trained attributes. The last four have no base: 2×5 to
        // 2×8 give 10, 12, 14 and 16.
        Assert.Equal("12,24,36,48,10,12,14,16", shown);
    }

    [Fact]
    public void StartSetsTheWorldAndShowsItsFirstEventOffline()
    {
        using GameRun game = new GameRun();
        Road.Trained(game);
        // No server is set; Trained supplies the attributes shown with the first event.
        string output = game.Play(Road.Talents() + "screen\n" + Road.Pick(0) + Road.Go + "screen\nlook GameRoot/Audio/XiuXianAudio\n");
        string[] screens = output.Split("> screen");
        // The offline draw shows between one and ten cards.
        Assert.InRange(Road.Names(screens[1]).Length, 1, 10);
        // The server is down: the menu opens, nothing is cached and the run reads StreamingAssets.
        Assert.Contains("Cannot connect to destination host", output);
        Road.Has(screens[0], "[page] LoginPage", "随机世界：1");
        // str and fam show the trained 10 and 40, the first event is at age 1, and the world's
        // music plays.
        Road.Has(screens[2], "Title/str/Num: 10", "Title/fam/Num: 40", "Title: 1岁：", "Content: 你出生在山脚下的一个农家。", "XiuXianAudio shown playing");
        Assert.False(game.Has("Xiuxian.dat") || game.Has("Magic.dat"));
    }
}
