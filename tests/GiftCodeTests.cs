/*
 * Tests gift-code redemption on the main menu's panel against a TestServer: Redeem builds the
 * commands that open the panel and send each code, with a screen dump after each, and Saved pulls
 * a number out of Player.sav with a regex. Codes already redeemed are kept in PlayerPrefs.json
 * under libaoma, which tests seed beforehand and read back afterwards.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class GiftCodeTests
{
    private const string Mod = "GameRoot/Canvas/LoginPage/GiftCodeMod";
    private const string Yes = "[button] " + Mod + "/GiftBg/YesBtn";

    /// <summary>Opens the panel, then types and sends each code; "screen" after each.</summary>
    private static string Redeem(params string[] codes)
    {
        string commands = "tap GameRoot/Canvas/LoginPage/GiftBtn\n";
        foreach (string code in codes)
        {
            commands += "type " + Mod + "/GiftBg/InputField " + code + "\ntap " + Mod + "/GiftBg/YesBtn\nscreen\n";
        }
        return commands;
    }

    private static int Saved(GameRun game, string field)
    {
        // A field missing from the save gives an empty match, which int.Parse rejects.
        return int.Parse(Regex.Match(game.Read("Player.sav"), "\"" + field + "\":(\\d+)").Groups[1].Value);
    }

    [Fact]
    public void RefusedCodesShowTheirTipAndFreeTheButton()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            // Seeding libaoma with lingyuan100 marks it as already redeemed, so the fourth code
            // gets that tip.
            game.Write("PlayerPrefs.json", "{\"libaoma\":\"lingyuan100\"}");
            string[] screens = game.Play(Redeem("", "ab-c", "nosuch", "lingyuan100")).Split("> screen");
            // In order: empty code, illegal character (the hyphen in ab-c), unknown code, already
            // redeemed; after each one, Yes is shown again.
            string[] tips = { "您输入的礼包码为空", "您输入非法字符", "礼包码不存在", "已经兑换过该礼包码" };
            for (int i = 0; i < tips.Length; i++)
            {
                Assert.Contains(Mod + "/Tips: " + tips[i] + "\n", screens[i + 1]);
                Assert.Contains(Yes, screens[i + 1]);
            }
            Assert.Equal(0, Saved(game, "unExperience"));
        }
    }

    [Fact]
    public void EnergyCodeAddsEnergyFliesToEndPosAndCloses()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            string prop = Mod + "/PropBezierObj(Clone)";
            // Index 14 means at least fifteen props are flying; 0.8 s later the unindexed one is
            // looked up near its end, and 0.1 s after that it is gone.
            string output = game.Play(Redeem("lingyuan100") + "pos " + prop + "[14]\nwait 0.8\npos " + prop
                + "\nwait 0.1\npos " + prop + "\nwait 2\nscreen\n");
            Assert.Equal(100, Saved(game, "unExperience"));
            Assert.Contains(Mod + "/Tips: 恭喜您获得灵元奖励：+100", output);
            Assert.Contains(Mod + "/EndPos/Text: 100", output);
            Assert.Contains(prop + "[14] at", output);
            Match near = Regex.Match(output, Regex.Escape(prop) + " at \\(([-\\d.]+), ([-\\d.]+)");
            // Its distance from (−300, 700) must be under 100.
            double x = double.Parse(near.Groups[1].Value) + 300, y = double.Parse(near.Groups[2].Value) - 700;
            Assert.True(Math.Sqrt(x * x + y * y) < 100, near.Value);
            Assert.Contains("no object at " + prop, output);
            string[] screens = output.Split("> screen");
            // After 2 s the Yes button is gone from the last screen: the panel has closed.
            Assert.DoesNotContain(Yes, screens[2]);
        }
    }

    [Fact]
    public void TalentCodeIsLowerCasedAndAddsRefreshes()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            // The server knows only "tianfu5"; an earlier code that holds it is another code.
            game.Write("PlayerPrefs.json", "{\"libaoma\":\"tianfu50\"}");
            string output = game.Play(Redeem("TianFu5"));
            Assert.Equal(5, Saved(game, "upDateTalentsCount"));
            // The game writes the file indented and appends the new code after a comma.
            Assert.Contains("\"libaoma\": \"tianfu50,tianfu5\"", game.Read("PlayerPrefs.json"));
            Assert.Contains(Mod + "/Tips: 恭喜你获得天赋刷新次数：+5", output);
        }
    }

    [Fact]
    public void AdFreeCodeOnlyFromOwnServerData()
    {
        string data = TestServer.DataCopy();
        // This gift.json holds only noad, so the code exists on this server's data and not in the
        // shipped data.
        File.WriteAllText(Path.Combine(data, "gift.json"), "{\"noad\":{\"use\":0,\"talent\":0,\"type\":64}}");
        using (TestServer server = new TestServer(data))
        using (GameRun game = new GameRun { Server = server.Url })
        {
            string output = game.Play(Redeem("noad") + "wait 3\nkey Escape\nkey Escape\n");
            // The split is at the first tap on the panel, the YesBtn tap, so the ad teardown line
            // is checked only after the redemption.
            Assert.Contains("XiaoMi destroyFeed", output.Split("> tap " + Mod)[1]);
            Assert.Contains("\"NoAdPackage\": 64", game.Read("PlayerPrefs.json"));
            // The flag: a double Escape quits without the SDK's exit dialog.
            Assert.Contains("\nNoAdPackage\n", output.Replace("\r", ""));
        }
    }
}
