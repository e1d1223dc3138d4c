/*
 * Drives the loading step against a TestServer that serves a copy of its data folder from
 * DataCopy. A test edits that copy before starting the server, or between launches, to shape the
 * version, world, award and switch answers. After each GameRun script the test compares the game's
 * cache files and Config.dat with the served files. It then reads the first card to see which
 * source the run played: the download, the cache, StreamingAssets or the HK scene's text files.
 * Version and World build the JSON bodies, and Kb, Asset and FirstCard derive the expected values.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The loading page against the server stand-in (versions, downloads, cache, reward switch),
/// offline, and the HK scene.
/// </summary>
public class LoadingTests
{
    // Access, choose a world, pick the first talent, confirm, start the run, show the first card.
    private const string Run = "tap GameRoot/Canvas/LoginPage/Access\ntap GameRoot/Canvas/LoginPage/ChoseWorldBg/ChoseBtn\nscreen\n"
        + "tap GameRoot/Canvas/TalentPage/ScrollView/Viewport/Content/TalentCard(Clone)[0]/Box\n"
        + "tap GameRoot/Canvas/TalentPage/ConfirmBtn\ntap GameRoot/Canvas/PropertyPage/StartBtn\nscreen\n";

    /// <summary>
    /// The four downloaded files the game caches; each test checks all four together.
    /// </summary>
    private static readonly string[] Cached = { "Xiuxian.dat", "Magic.dat", "XiuXianTalents.dat", "MohuanTalents.dat" };

    [Fact]
    public void FirstStartDownloadsCachesAndRecordsVersions()
    {
        // DataCopy gives a writable folder, so the edits below change what this server serves.
        string data = TestServer.DataCopy();
        // Version 2, with a delid list that names 7 and the new world's only event id, 2001011.
        File.WriteAllText(Path.Combine(data, "version.json"), Version("2", "测试公告：服务器在线", "7,2001011"));
        File.WriteAllText(Path.Combine(data, "Xiuxian.dat"), World(2001011, "1", "服务器的世界：天雷落下。"));
        using (TestServer server = new TestServer(data))
        using (GameRun game = new GameRun { Server = server.Url })
        {
            string output = game.Play(Run);
            Assert.Contains("[page] LoginPage", output);
            foreach (string name in Cached)
            {
                // Each cached file must equal the server's text exactly.
                Assert.Equal(File.ReadAllText(Path.Combine(data, name)), game.Read(name));
            }
            // The size fields are the Kb values of the served files; for example, 3000 characters
            // give "3".
            Assert.Contains("{\"version\":\"2\",\"MagicVersion\":\"1\",\"XiuXianTalentVersion\":\"1\",\"MagicTalentVersion\":\"1\","
                + "\"xiuXianDataSize\":\"" + Kb(data, "Xiuxian.dat") + "\",\"magicDataSize\":\"" + Kb(data, "Magic.dat") + "\"", game.Read("Config.dat"));
            Assert.Contains("NoticeBox/bg/ScrollView/Viewport/Content/Text: 测试公告：服务器在线", output);
            // The run plays the downloaded world; its death is in delid, so no revival is offered.
            Assert.Equal("服务器的世界：天雷落下。", FirstCard(output));
            Assert.Contains("玩家死亡，游戏结束", output);
            Assert.DoesNotContain("Revival(Clone)", output);
        }
    }

    [Fact]
    public void RewardSwitchOnSavesTheServersSettingsOffOrNoAnswerSavesNothing()
    {
        string data = TestServer.DataCopy();
        // The four distinct numbers make the mapping visible in RedEnvelope.sav: num becomes
        // triggerNum 41, rnum becomes frequency 7, waward becomes wAwardPro 63 and gaward becomes
        // gAwardPro 12.
        File.WriteAllText(Path.Combine(data, "award.json"), "{\"data\":{\"num\":41,\"rnum\":7,\"waward\":63,\"gaward\":12}}");
        using (TestServer server = new TestServer(data))
        {
            using (GameRun game = new GameRun { Server = server.Url })
            {
                // An empty script is enough because loading runs on launch, and the copied data's
                // own switch answer reads as on.
                string output = game.Play("");
                Assert.Contains("请求开关为开", output);
                Assert.Contains("请求开关数据成功", output);
                // Whitespace is stripped so the check ignores how the save is indented.
                string saved = Regex.Replace(game.Read("RedEnvelope.sav"), "\\s", "");
                Assert.Equal("{\"triggerNum\":41,\"wAwardPro\":63,\"gAwardPro\":12,\"frequency\":7}", saved);
            }
            // The server is kept running, so this status 0 file is what the next launch gets, and
            // the switch reads as off.
            File.WriteAllText(Path.Combine(data, "rawardswitch.json"), "{\"data\":{\"status\":\"0\"}}");
            using (GameRun game = new GameRun { Server = server.Url })
            {
                Assert.Contains("请求开关为关", game.Play(""));
                Assert.False(game.Has("RedEnvelope.sav"));
            }
            // With no switch file the request fails, and again nothing is saved.
            File.Delete(Path.Combine(data, "rawardswitch.json"));
            using (GameRun game = new GameRun { Server = server.Url })
            {
                Assert.Contains("请求开关失败", game.Play(""));
                Assert.False(game.Has("RedEnvelope.sav"));
            }
        }
    }

    [Fact]
    public void SecondStartReadsTheCacheAndANewerVersionDownloadsAgain()
    {
        string data = TestServer.DataCopy();
        using (TestServer server = new TestServer(data))
        using (GameRun game = new GameRun { Server = server.Url })
        {
            // The first launch downloads everything and records the served versions, so the next
            // launch sees nothing newer.
            game.Play("");
            string world = World(2001001, "0", "缓存的世界：你出生了。");
            // Overwriting the cache after that shows whether the run reads it: the talent and the
            // first card must come from these texts, and Xiuxian.dat must stay exactly as written.
            game.Write("Xiuxian.dat", world);
            game.Write("XiuXianTalents.dat", "{\"data\":[{\"id\":101,\"name\":\"缓存天赋\",\"hiddent\":0,\"content\":\"\",\"weight\":100}]}");
            string output = game.Play(Run);
            Assert.Contains("TalentCard(Clone)/Box/Button/Text: 缓存天赋", output);
            Assert.Equal("缓存的世界：你出生了。", FirstCard(output));
            Assert.Equal(world, game.Read("Xiuxian.dat"));

            // Raising the world version to 3 makes the next launch download the served Xiuxian.dat
            // over the edited cache, while the other versions stay 1.
            File.WriteAllText(Path.Combine(data, "version.json"), Version("3", "", "2001011"));
            game.Play("");
            Assert.Equal(File.ReadAllText(Path.Combine(data, "Xiuxian.dat")), game.Read("Xiuxian.dat"));
            Assert.Contains("{\"version\":\"3\",\"MagicVersion\":\"1\",", game.Read("Config.dat"));
        }
    }

    [Fact]
    public void FailedWorldDownloadKeepsItsOldVersionAndTheRunReadsStreamingAssets()
    {
        // No world on the server, then an empty answer for it.
        foreach (bool empty in new[] { false, true })
        {
            string data = TestServer.DataCopy();
            // The first pass deletes the world file and the second serves it empty; both count as
            // a failed world download while the other three files still arrive.
            if (empty)
            {
                File.WriteAllText(Path.Combine(data, "Xiuxian.dat"), "");
            }
            else
            {
                File.Delete(Path.Combine(data, "Xiuxian.dat"));
            }
            using (TestServer server = new TestServer(data))
            using (GameRun game = new GameRun { Server = server.Url })
            {
                string output = game.Play(Run);
                Assert.Contains("[page] LoginPage", output);
                Assert.False(game.Has("Xiuxian.dat"));
                Assert.True(game.Has("Magic.dat") && game.Has("XiuXianTalents.dat") && game.Has("MohuanTalents.dat"));
                // Retried next launch: the world's version stays; the others are recorded.
                Assert.Contains("{\"version\":\"1\",\"MagicVersion\":\"1\",\"XiuXianTalentVersion\":\"1\",\"MagicTalentVersion\":\"1\",", game.Read("Config.dat"));
                // With no world cached, the first card must come from one of the two
                // StreamingAssets worlds.
                Assert.Contains(FirstCard(output), Asset("Xiuxian.dat") + Asset("Magic.dat"));
            }
        }
    }

    [Fact]
    public void AnEmptyVersionAnswerEndsLoadingAsAFailure()
    {
        string data = TestServer.DataCopy();
        // With an empty version answer the menu still opens, but none of the four files is
        // downloaded.
        File.WriteAllText(Path.Combine(data, "version.json"), "");
        using (TestServer server = new TestServer(data))
        using (GameRun game = new GameRun { Server = server.Url })
        {
            Assert.Contains("[page] LoginPage", game.Play(""));
            foreach (string name in Cached)
            {
                Assert.False(game.Has(name), name);
            }
        }
    }

    [Fact]
    public void HkReadsItsFourFilesAndAsksTheServerForNoData()
    {
        using (TestServer server = new TestServer())
        using (GameRun game = new GameRun { Server = server.Url })
        {
            // The second argument selects the HK scene.
            string output = game.Play(Run, "HK");
            Assert.Contains("[page] LoginPage", output);
            // The first talent card's text must appear in one of the two HK talent files.
            Match talent = Regex.Match(output, "TalentCard\\(Clone\\)/Box/Button/Text: (.+)");
            Assert.Contains(talent.Groups[1].Value, Asset("HK/xiuxian_talents.txt") + Asset("HK/mofa_talents.txt"));
            Assert.Contains(FirstCard(output), Asset("HK/xiuxian_world.txt") + Asset("HK/mofa_world.txt"));
            // No version, world or talent answer reached the game: nothing cached, versions untouched.
            foreach (string name in Cached)
            {
                Assert.False(game.Has(name), name);
            }
            Assert.Contains("{\"version\":\"1\",\"MagicVersion\":\"0\",\"XiuXianTalentVersion\":\"0\",\"MagicTalentVersion\":\"0\"", game.Read("Config.dat"));
        }
    }

    /// <summary>
    /// Only the xiuxian world version varies; the magic world and both talent versions are fixed at
    /// 1. Notice and delid are inserted unescaped, so they must not contain quotes.
    /// </summary>
    private static string Version(string xiuxian, string notice, string delid)
    {
        return "{\"data\":[{\"nowresions\":\"" + xiuxian + "\",\"mofaresions\":\"1\",\"nowtalent\":\"1\",\"mofatalent\":\"1\",\"notice\":\""
            + notice + "\",\"delid\":\"" + delid + "\"}]}";
    }

    // A one-event world: its event at age 1.
    private static string World(int id, string type, string content)
    {
        // Event id, world type and content vary; pid 2000001 and age 1 are fixed, so the world
        // holds this single event at age 1.
        return "{\"data\":[{\"id\":" + id + ",\"pid\":2000001,\"years\":1,\"type\":\"" + type + "\",\"ismain\":0,\"content\":\"" + content
            + "\",\"tag\":\"结局\",\"yes\":\"\",\"no\":\"\",\"author\":\"\",\"like\":0,\"dislike\":0,\"picture\":\"0\"}]}";
    }

    private static string Kb(string dir, string name)
    {
        // This is the string length in UTF-16 characters over 1024, rounded up: 1500 characters
        // give 2 and 1024 give 1. It is a character count, not a byte count.
        return Math.Ceiling(File.ReadAllText(Path.Combine(dir, name)).Length / 1024.0).ToString();
    }

    private static string Asset(string name)
    {
        // Reads from the StreamingAssets folder beside the test binaries, the folder the offline
        // runs fall back to.
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", name));
    }

    private static string FirstCard(string output)
    {
        // Takes the first card content printed anywhere in the output.
        string card = Regex.Match(output, "MsgClass\\(Clone\\)/Text/Content: (.+)").Groups[1].Value;
        // Callers pass the result to Assert.Contains, and an empty string is contained in any
        // text, so without this guard those checks would pass with no card at all.
        Assert.NotEqual("", card);
        return card;
    }
}
