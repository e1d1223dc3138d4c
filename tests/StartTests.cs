/*
 * An offline start, with no server set, must go through the Advice, Loading and LoginPage pages
 * and show the menu buttons. It must also write the default saves: a config, a player save, two
 * friends and world-choice counts of 5, 0 and 5.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void OfflineStartShowsTheMenuAndWritesTheSaves()
    {
        using (GameRun game = new GameRun())
        {
            string output = game.Play("screen\ntap GameRoot/Canvas/LoginPage/Access\nscreen\n");
            Assert.Contains("[page] Advice", output);
            Assert.Contains("[page] Loading", output);
            Assert.Contains("[page] LoginPage", output);
            Assert.Contains("GameRoot/Canvas/LoginPage/TextBox/Version: 当前版本：v1.1.5", output);
            Assert.Contains("[button] GameRoot/Canvas/LoginPage/Access", output);
            Assert.Contains("[button] GameRoot/Canvas/LoginPage/Strengthen", output);
            Assert.Contains("[button] GameRoot/Canvas/LoginPage/GiftBtn", output);
            Assert.Contains("[button] GameRoot/Canvas/LoginPage/ChoseWorldBg/ChoseBtn", output);
            Assert.True(game.Has("Config.dat") && game.Has("Player.sav"));
            Assert.Equal(2, LitJson.JsonMapper.ToObject(game.Read("FriendsShip.sav"))["friendsList"].Count);
            LitJson.JsonData chose = LitJson.JsonMapper.ToObject(game.Read("ChoseWorld.sav"));
            Assert.Equal("5 0 5", chose["choseWorldNum"] + " " + chose["PlayingNum"] + " " + chose["advGiveNum"]);
        }
    }
}
