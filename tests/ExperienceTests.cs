/*
 * Drives the strengthening page from a fresh start: each test writes a Player.sav made by Player,
 * plays taps, holds and waits on the console, and checks both the screen dumps cut apart by
 * Screens and the save the game writes back. The orb tests start a TestServer and point
 * GameRun.Server at it, while the others keep GameRun's closed default port and play offline.
 * Every bar target asserted here is 100 + 50 × level: 150 at 1, 200 at 2, 300 at 4, 450 at 7 and
 * 1100 at 20.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The strengthening page (ExperiencePage), opened from the main menu's Strengthen button.
/// </summary>
public class ExperienceTests
{
    /// <summary>
    /// Every Play starts a new game process on the main menu, so each command string begins with
    /// this tap.
    /// </summary>
    private const string Open = "tap GameRoot/Canvas/LoginPage/Strengthen\n";
    private const string P = "GameRoot/Canvas/ExperiencePage/";
    private const string Attr = P + "BodyAndAttribute/";
    private const string Back = "tap " + P + "Title/ReturnUpBtn\n";

    /// <summary>
    /// Keys keep the save's own spelling, resetUnmber included, since assertions match them in the
    /// saved text; the update time lies far ahead, so the start is never after the saved day and
    /// the daily counts, the reset count among them, are not refilled.
    /// </summary>
    private static string Player(int pow, int wis, int phy, int fam, int free, int level, int energy, int bar, int resets = 1, int awards = 0)
    {
        return "{\"powerAtt\":" + pow + ",\"wisdomAtt\":" + wis + ",\"physiqueAtt\":" + phy + ",\"familyAtt\":" + fam
            + ",\"level\":" + level + ",\"unExperience\":" + energy + ",\"useProgressExp\":" + bar + ",\"attribute\":" + free
            + ",\"resetUnmber\":" + resets + ",\"unUsedTime\":\"0\",\"upDateTime\":\"" + new DateTime(2099, 12, 15) + "\",\"localAwardNumber\":" + awards + "}";
    }

    /// <summary>The output split at each "screen" command: [1] is the first screen.</summary>
    private static string[] Screens(string output)
    {
        // Each piece runs to the next screen command, so it also holds what later commands print
        // before that screen; piece 0 is everything before the first one.
        return output.Split("> screen");
    }

    [Fact]
    public void PointsMoveOneFreePointIntoEachAttributeAndAreSaved()
    {
        using (GameRun game = new GameRun())
        {
            game.Write("Player.sav", Player(0, 0, 0, 0, 4, 4, 50, 0));
            // Five taps for four free points: the last Family tap finds none left and changes
            // nothing, so Family stays at 1.
            string output = game.Play(Open + "tap " + Attr + "PowerButton\ntap " + Attr + "WisdomButton\ntap " + Attr + "PhysiqueButton\ntap "
                + Attr + "FamilyButton\ntap " + Attr + "FamilyButton\nscreen\n");
            string s = Screens(output)[1];
            // Placing points spends no energy: it stays at 50.
            Assert.Contains(P + "Title/UnusedExperience: 灵元：50", s);
            Assert.Contains(P + "Title/UsedAttribute/Text: 可用属性点：0", s);
            Assert.Contains(Attr + "BodyImAndAni/Garde/Text: 4", s);
            foreach (string name in new[] { "Power", "Wisdom", "Physique", "Family" })
            {
                Assert.Contains(Attr + name + "Button/Text: 1", s);
            }
            Assert.Contains(P + "ProgressBarAndText/ProgressBar/ShowText: 0/300", s);
            Assert.Contains(P + "ProgressBarAndText/ResetText/Image/Text: 重置次数：1/1", s);
            Assert.Contains("\"powerAtt\":1,\"wisdomAtt\":1,\"physiqueAtt\":1,\"familyAtt\":1,\"level\":4,\"unExperience\":50,\"useProgressExp\":0,\"attribute\":0", game.Read("Player.sav"));
        }
    }

    [Fact]
    public void ResetReturnsEveryPointThenTheAdGivesTheCountBack()
    {
        using (GameRun game = new GameRun())
        {
            // The ten placed points (1 + 2 + 3 + 4) plus the 5 free ones make the 15 expected
            // after the reset.
            game.Write("Player.sav", Player(1, 2, 3, 4, 5, 15, 0, 0));
            string reset = "tap " + P + "UnderButton/ResetExperience\nscreen\n";
            string[] s = Screens(game.Play(Open + reset + reset + Back));
            Assert.Contains(P + "Title/UsedAttribute/Text: 可用属性点：15", s[1]);
            Assert.Contains(Attr + "PowerButton/Text: 0", s[1]);
            Assert.Contains(Attr + "FamilyButton/Text: 0", s[1]);
            Assert.Contains("重置次数：0/1", s[1]);
            // The second reset, with the count at 0, prints the ad line before the second screen
            // command, so it is checked in this piece; the ad then brings the count back to the
            // 1/1 seen in s[2], with the points unchanged.
            Assert.Contains("播放激励广告", s[1]);
            Assert.Contains("重置次数：1/1", s[2]);
            Assert.Contains("可用属性点：15", s[2]);
            Assert.Contains("[page] LoginPage\n", s[2]);
            Assert.Contains("\"familyAtt\":0,\"level\":15,\"unExperience\":0,\"useProgressExp\":0,\"attribute\":15,\"resetUnmber\":1", game.Read("Player.sav"));
        }
    }

    [Fact]
    public void UpgradeTapAndHoldFillTheBarRaiseTheLevelAndStopWithoutEnergy()
    {
        using (GameRun game = new GameRun())
        {
            // Level 1 needs 150 (a step of 3), level 2 needs 200 (a step of 4).
            game.Write("Player.sav", Player(0, 0, 0, 0, 1, 1, 45, 148));
            string up = "tap " + P + "UnderButton/UpgradeExpBtn\n";
            string output = game.Play(Open + up + "screen\ntap " + P + "AttAni(Clone)\nhold " + P + "UnderButton/UpgradeExpBtn 1\nscreen\n"
                + up + up + up + "screen\n");
            string[] s = Screens(output);
            // One tap at level 1 moves a step of 3: the bar goes from 148 to 151, past 150, so the
            // level becomes 2 with 1 carried over, energy drops from 45 to 42, and one more free
            // point makes 2.
            Assert.Contains("灵元：42", s[1]);
            Assert.Contains("ShowText: 1/200", s[1]);
            Assert.Contains("Garde/Text: 2", s[1]);
            Assert.Contains("可用属性点：2", s[1]);
            // The orb sent from the pool is out and active (no "error: not active").
            Assert.Contains("> tap " + P + "AttAni(Clone)\nnothing to tap", s[1]);
            // 0.6 s held past the 0.4 s threshold: 10 repeats of 4 (every other 1/30 s frame).
            Assert.Contains("灵元：2", s[2]);
            // 42 − 10 × 4 leaves 2 energy, and the bar goes from 1 to 1 + 40 = 41.
            Assert.Contains("ShowText: 41/200", s[2]);
            // The last 2 (less than a step), then nothing.
            Assert.Contains("灵元：0", s[3]);
            // 41 + 2 = 43; the other two taps find no energy and move nothing.
            Assert.Contains("ShowText: 43/200", s[3]);
            Assert.Contains("\"level\":2,\"unExperience\":0,\"useProgressExp\":43,\"attribute\":2", game.Read("Player.sav"));
        }
    }

    [Fact]
    public void PlainOrbPaysInStepsAndSpendsTheLastCount()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            // Level 1, no energy and one award count, so a single orb can pay.
            game.Write("Player.sav", Player(0, 0, 0, 0, 1, 1, 0, 0, 1, 1));
            string output = game.Play(Open + "wait 3\nscreen\ntap " + P + "Award/AwardBtn0(Clone)\nwait 1\nscreen\nwait 0.5\nscreen\nwait 4\nscreen\n" + Back);
            string[] s = Screens(output);
            // Level 1: 150 * 50% + 5, give or take 150 / 100.
            Assert.Contains(P + "Award/AwardBtn0(Clone)/Text: 79", s[1]);
            // Payment arrives over time: 30 of the 79 after 1 s, all of it after 1.5 s.
            Assert.Contains("灵元：30", s[2]);
            Assert.Contains("灵元：79", s[3]);
            // The spent count leaves 0, so no new orb appears in the next 4 s.
            Assert.DoesNotContain("AwardBtn", s[4]);
            Assert.Contains("[page] LoginPage\n", s[4]);
            Assert.Contains("\"unExperience\":79,", game.Read("Player.sav"));
            Assert.Contains("\"localAwardNumber\":0,", game.Read("Player.sav"));
        }
    }

    [Fact]
    public void AdOrbOpensTheAdPanelNoClosesItYesPays()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            game.Write("Player.sav", Player(0, 0, 0, 0, 20, 20, 0, 0, 1, 3));
            string adv = P + "AwardAdv/AwardAdvBg/";
            string output = game.Play(Open + "wait 8\nscreen\ntap " + P + "Award/AwardBtn1(Clone)\nscreen\ntap " + adv + "BtnNo\nwait 1\nscreen\n"
                + "wait 22\nscreen\ntap " + P + "Award/AwardBtn1(Clone)\ntap " + adv + "BtnYes\nwait 2\nscreen\n" + Back);
            string[] s = Screens(output);
            // Orbs at 3 s, then every 1 to 3 s: three in 8 s, the third an ad orb.
            Assert.Equal(3, Regex.Matches(s[1], @"\[button\] .*/Award/AwardBtn\d\(Clone\)").Count);
            Assert.Contains("[button] " + adv + "BtnYes", s[2]);
            // BtnNo hides the panel and pays nothing: energy is still 0.
            Assert.DoesNotContain("[button] " + adv, s[3]);
            Assert.Contains("灵元：0", s[3]);
            Assert.DoesNotContain("error:", output);
            // Level 20 needs 1100; the ad share 20 / (20 + gaward 20) leaves 550, give or take 110.
            // The orb pays what it shows, and the free reset stays.
            int shown = int.Parse(Regex.Match(s[4], @"/Award/AwardBtn1\(Clone\)/Text: (\d+)").Groups[1].Value);
            Assert.InRange(shown, 440, 659);
            Assert.Contains("灵元：" + shown + "\n", s[5]);
            Assert.Contains("\"unExperience\":" + shown + ",", game.Read("Player.sav"));
            Assert.Contains("\"resetUnmber\":1,", game.Read("Player.sav"));
            // One count gone from 3 after the one orb that paid.
            Assert.Contains("\"localAwardNumber\":2,\"awardFrequency\":1", game.Read("Player.sav"));
        }
    }

    [Fact]
    public void NoOrbsWithTheRewardSwitchOff()
    {
        using (GameRun game = new GameRun())
        {
            game.Write("Player.sav", Player(0, 0, 0, 0, 1, 1, 0, 0, 1, 5));
            // No TestServer: the game plays offline on the closed default port with the reward
            // switch off, so five award counts still give no orb after 6 s, twice the 3 s of the
            // first orb.
            string output = game.Play(Open + "wait 6\nscreen\n");
            Assert.Contains("灵元：0", output);
            Assert.DoesNotContain("AwardBtn", output);
        }
    }

    [Fact]
    public void OldConfigTxtIsMigratedOnceAndDeleted()
    {
        using (GameRun game = new GameRun())
        {
            game.Write("Player.sav", Player(1, 1, 0, 0, 1, 3, 20, 0));
            game.Write("Config.txt", "1,0,0,0,7,300");
            string[] s = Screens(game.Play(Open + "screen\n" + Back + Open + "screen\n"));
            // Both opens show the same: energy 20 + 300 = 320, level and free points 7, all
            // attributes 0; the second open, with Config.txt gone, changes nothing.
            foreach (string screen in new[] { s[1], s[2] })
            {
                Assert.Contains("灵元：320", screen);
                Assert.Contains("可用属性点：7", screen);
                Assert.Contains("Garde/Text: 7", screen);
                Assert.Contains(Attr + "PowerButton/Text: 0", screen);
                Assert.Contains("ShowText: 0/450", screen);
            }
            // Has is false for a file that is gone or empty.
            Assert.False(game.Has("Config.txt"));
            Assert.Contains("\"powerAtt\":0,\"wisdomAtt\":0,\"physiqueAtt\":0,\"familyAtt\":0,\"level\":7,\"unExperience\":320,", game.Read("Player.sav"));
        }
    }
}
