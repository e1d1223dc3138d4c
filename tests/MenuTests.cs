/*
 * Runs menu scripts through GameRun and checks the printed dumps. Buttons appear as "[button]"
 * lines, texts as a path, a colon and the value, silenced sources as "[muted]" lines, and commands
 * as echoes such as "> key Escape". Tests that need server answers edit a DataCopy folder between
 * launches while one TestServer and one GameRun stay alive. That way PlayerPrefs.json and other
 * saves carry over from one Play to the next. Play arguments after the scene name switch settings
 * such as IsRealName, NoAdPackage and IsQQGroup.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// The main menu (LoginUI, GameMgr): notice, dialogs, sound, login, real-name hours, quit, QQ group.
/// </summary>
public class MenuTests
{
    private const string Menu = "GameRoot/Canvas/LoginPage/";
    /// <summary>
    /// This ends in a colon and space, so a check can append the expected notice text directly.
    /// </summary>
    private const string Notice = "GameRoot/Canvas/NoticeBox/bg/ScrollView/Viewport/Content/Text: ";


    /// <summary>
    /// Rewrites the notice inside the served version.json in place. It finds "notice":" (10
    /// characters, hence the +10) and replaces everything up to the next quote. The file must
    /// already hold a notice key spelled exactly that way, and the new text must not contain
    /// quotes.
    /// </summary>
    private static void SetNotice(string data, string notice)
    {
        string path = Path.Combine(data, "version.json");
        string text = File.ReadAllText(path);
        int at = text.IndexOf("\"notice\":\"") + 10;
        File.WriteAllText(path, text.Substring(0, at) + notice + text.Substring(text.IndexOf('"', at)));
    }

    [Fact]
    public void NoticeOpensOnceByItselfThenFromItsButton()
    {
        string data = TestServer.DataCopy();
        using (TestServer server = new TestServer(data))
        using (GameRun game = new GameRun { Server = server.Url })
        {
            SetNotice(data, "公告一");
            // Splitting on the echoed tap gives the screen before closing the box and the screen
            // after it.
            string first = game.Play("screen\ntap GameRoot/Canvas/NoticeBox/bg/BtnClose\nscreen\n");
            string[] shown = first.Split("> tap");
            Assert.Contains(Notice + "公告一", shown[0]);
            Assert.DoesNotContain(Notice, shown[1]);
            // Once shown, the notice is recorded in PlayerPrefs.json. The next launch with the
            // same text leaves the box closed until BtnShowNotice is tapped.
            Assert.Contains("\"notice\": \"公告一\"", game.Read("PlayerPrefs.json"));

            shown = game.Play("screen\ntap " + Menu + "BtnShowNotice\nscreen\n").Split("> tap");
            Assert.DoesNotContain(Notice, shown[0]);
            Assert.Contains(Notice + "公告一", shown[1]);

            // A notice that differs from the recorded one opens by itself again.
            SetNotice(data, "公告二");
            Assert.Contains(Notice + "公告二", game.Play("screen\n"));

            // With an empty notice the menu lists GiftBtn and no BtnShowNotice.
            SetNotice(data, "");
            string empty = game.Play("screen\n");
            Assert.Contains("[button] " + Menu + "GiftBtn", empty);
            Assert.DoesNotContain("BtnShowNotice", empty);
        }
    }

    [Fact]
    public void AgreementPrivacyAndAgeDialogsOpenAndClose()
    {
        using (GameRun game = new GameRun())
        {
            // Three dialogs open in a row: privacy closed with no, agreement closed with yes, and
            // age tips closed with Return. Each later screen shows the previous dialog gone.
            string output = game.Play("tap " + Menu + "TextBox/Ctrl/PriBtn\nscreen\ntap " + Menu + "Other/bg/no\n"
                + "tap " + Menu + "TextBox/Ctrl/AgrBtn\nscreen\ntap " + Menu + "OtherY/bg/yes\n"
                + "tap " + Menu + "12+\nscreen\ntap " + Menu + "AgeAppropriateTips/Return\nscreen\n");
            string[] screens = output.Split("> screen");
            string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
            // The dump prints a newline inside a text as backslash n, so the expected resource
            // text is converted the same way.
            string mmy = File.ReadAllText(Path.Combine(resources, "mmy.txt")).Replace("\n", "\\n");
            Assert.Contains(Menu + "Other/bg/ScrollView/Viewport/Content/Text: " + mmy, screens[1]);
            // Each open dialog still lists the button that was not used to close it, so either
            // button closes it.
            Assert.Contains("[button] " + Menu + "Other/bg/yes", screens[1]);
            Assert.DoesNotContain("Other/", screens[2]);
            Assert.Contains("[button] " + Menu + "OtherY/bg/no", screens[2]);
            Assert.DoesNotContain("OtherY/", screens[3]);
            Assert.Contains("[button] " + Menu + "AgeAppropriateTips/Return", screens[3]);
            Assert.DoesNotContain("AgeAppropriateTips", screens[4]);
            string publish = File.ReadAllText(Path.Combine(resources, "publish_all.txt")).Replace("\n", "\\n");
            Assert.Contains(Menu + "TextBox/item/Text: " + publish, screens[4]);
        }
    }

    [Fact]
    public void OpenAudioMutesTheMenuMusicAndEverySoundCloseAudioUnmutes()
    {
        using (GameRun game = new GameRun())
        {
            // screens[1] follows OpenAudio and screens[2] follows CloseAudio.
            string[] screens = game.Play("tap " + Menu + "OpenAudio\nscreen\ntap " + Menu + "CloseAudio\nscreen\n").Split("> screen");
            foreach (string source in new[] { "Canvas", "Audio/MainBtnAudio", "Audio/LoginAudio", "Audio/BackOrTanleAudio",
                "Audio/UpProperty", "Audio/UpLingYuanAudio", "Audio/MofaAudio", "Audio/XiuXianAudio" })
            {
                // The trailing newline pins the exact path, so "Canvas" can't match a deeper
                // Canvas/... line.
                Assert.Contains("[muted] GameRoot/" + source + "\n", screens[1]);
            }
            // The button swaps to its counterpart on each tap.
            Assert.Contains("[button] " + Menu + "CloseAudio", screens[1]);
            Assert.DoesNotContain("[muted]", screens[2]);
            Assert.Contains("[button] " + Menu + "OpenAudio", screens[2]);
        }
    }

    [Fact]
    public void XiaoMiLoginSucceedsAndTheMenuStays()
    {
        using (GameRun game = new GameRun())
        {
            // No server is set. After three seconds, login prints a token of the form session_
            // plus hex digits on its own line, and the menu stays.
            string output = game.Play("wait 3\nscreen\n");
            Assert.Matches("\nsession_[0-9a-f]+\n", output);
            Assert.DoesNotContain("Application.Quit", output);
            Assert.Contains("[button] " + Menu + "Access", output.Split("> screen")[1]);
        }
    }

    [Fact]
    public void RealNameMinorsPlayOnlyInTheHoursOfAPlayDay()
    {
        string data = TestServer.DataCopy();
        using (TestServer server = new TestServer(data))
        using (GameRun game = new GameRun { Server = server.Url })
        {
            // The game's clock is set by its time zone: 20:xx is in the hours, 14:xx outside. Today
            // unlisted (Friday to Sunday decide), or listed as a holiday or not.
            foreach ((int hour, string listed) in new[] { (20, null), (20, "true"), (20, "false"), (14, "true"), (21, "true") })
            {
                // offset is the number of hours to add to UTC so the local clock reads the target
                // hour. It is first taken in 0..23, then folded to -9..14. For example, UTC 06:xx
                // with hour 20 gives 14, and UTC 22:xx with hour 14 gives 16, folded to -8.
                int offset = (hour - DateTime.UtcNow.Hour + 24) % 24;
                offset -= offset > 14 ? 24 : 0;
                // Etc/GMT names carry the inverted sign, so +14 hours is written Etc/GMT-14 and -8
                // is written Etc/GMT+8.
                game.TimeZone = "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset);
                // now is the game's local date, which gives both the holiday key MM-dd and the
                // weekday for the Friday-to-Sunday rule.
                DateTime now = DateTime.UtcNow.AddHours(offset);
                bool weekend = now.DayOfWeek == DayOfWeek.Friday || now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday;
                // An empty object leaves today unlisted; otherwise today is listed with the given
                // holiday flag.
                File.WriteAllText(Path.Combine(data, "holiday.json"), listed == null ? "{}"
                    : "{\"" + now.ToString("MM-dd") + "\":{\"holiday\":" + listed + ",\"name\":\"x\"}}");
                // An unlisted day follows the weekday rule, and a listed day is a play day only
                // when holiday is true.
                bool playDay = listed == null ? weekend : listed == "true";
                // isRealName is reset to 2 before every launch so each case starts alike; with 1
                // the same tap reports an adult.
                game.Write("PlayerPrefs.json", "{\"isRealName\":2}");
                string output = game.Play("tap " + Menu + "Access\nscreen\n", "Main", "IsRealName=1");
                // Only 20:xx on a play day goes on. (20, true) goes on, (14, true) and (21, true)
                // get the out-of-hours text, (20, false) gets the not-in-game-time text, and (20,
                // unlisted) depends on today's weekday.
                bool goesOn = playDay && hour == 20;
                Assert.Contains(!playDay ? "由于您是未成年人，并不再游戏时间内" : goesOn ? "周末晚上8-9点可用玩" : "超出规定时间", output);
                // Going on shows the world button, while a refusal shows the AgeTips dialog
                // instead.
                Assert.Equal(goesOn, output.Contains("[button] " + Menu + "ChoseWorldBg/ChoseBtn"));
                Assert.Equal(!goesOn, output.Contains("[button] " + Menu + "AgeTips/Return"));
            }
            // Strengthen keeps the same hours: 21:xx on a listed holiday.
            string strengthen = game.Play("tap " + Menu + "Strengthen\nscreen\n", "Main", "IsRealName=1");
            Assert.Contains("超出规定时间", strengthen);
            Assert.DoesNotContain("ExperiencePage", strengthen);

            game.Write("PlayerPrefs.json", "{\"isRealName\":1}");
            string adult = game.Play("tap " + Menu + "Access\nscreen\n", "Main", "IsRealName=1");
            Assert.Contains("您是成年人", adult);
            Assert.Contains("[button] " + Menu + "ChoseWorldBg/ChoseBtn", adult);
        }
    }

    [Fact]
    public void EscapeTwiceWithinTwoSecondsQuits()
    {
        using (GameRun game = new GameRun())
        {
            // The first two presses are 2.5 s apart, so nothing quits. The third follows the
            // second at once and quits, which ends the output before the last screen and leaves
            // two slices.
            string output = game.Play("key Escape\nwait 2.5\nkey Escape\nscreen\nkey Escape\nscreen\n");
            string[] screens = output.Split("> screen");
            Assert.Equal(2, screens.Length);
            Assert.Contains("[button] " + Menu + "Access", screens[1]);
            Assert.Contains("> key Escape\nApplication.Quit", screens[1]);
            // Without the NoAdPackage setting, no such line is printed.
            Assert.DoesNotContain("NoAdPackage", output);
            Assert.DoesNotContain("Application.Quit", screens[0]);

            // With NoAdPackage, two quick presses print it just before quitting, and no screen is
            // reached.
            output = game.Play("key Escape\nkey Escape\nscreen\n", "Main", "NoAdPackage");
            Assert.Contains("> key Escape\nNoAdPackage\nApplication.Quit", output);
            Assert.DoesNotContain("> screen", output);
        }
    }

    [Fact]
    public void QQGroupButtonOpensTheGroupOrIsHidden()
    {
        using (GameRun game = new GameRun())
        {
            // With IsQQGroup=1 the tap opens the configured QQUrl; without it, the button is
            // reported as not active.
            string output = game.Play("tap " + Menu + "Submission\n", "Main", "IsQQGroup=1", "QQUrl=https://qm.qq.com/q/menu");
            Assert.Contains("OpenURL: https://qm.qq.com/q/menu", output);
            Assert.Contains("not active: " + Menu + "Submission", game.Play("tap " + Menu + "Submission\n", "Main", "QQUrl=https://qm.qq.com/q/menu"));
        }
    }
}
