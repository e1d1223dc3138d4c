/*
 * Calls public members of game classes directly in this process and checks their console output or
 * return values. Printed captures what an action writes to Console and restores the previous
 * writer afterwards. The Umeng test instead drives the menu through GameRun and checks the
 * analytics lines it prints.
 */
using System;
using System.IO;
using Xunit;

public class PublicCallsTests
{
    /// <summary>What the calls print while they run in this process.</summary>
    private static string Printed(Action calls)
    {
        // The previous writer is kept so the finally block can put it back even if calls throws,
        // leaving later output unaffected.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            calls();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    [Fact]
    public void AesDecryptGivesBackWhatEncryptMade()
    {
        // Uses a 16-character key. The test checks only that the cipher text differs from the
        // input and that decrypting it gives the input back.
        string secret = AESEncrypt.Encrypt("修仙 save 42", "0123456789abcdef");
        Assert.NotEqual("修仙 save 42", secret);
        Assert.Equal("修仙 save 42", AESEncrypt.Decrypt(secret, "0123456789abcdef"));
    }

    [Fact]
    public void OpenPackageLaunchesAnInstalledPackageAndLogsAMissingOne()
    {
        ShareMgr share = new UnityEngine.GameObject("ShareMgr").AddComponent<ShareMgr>();
        // The environment variable lists the installed packages for OpenPackage; it is cleared in
        // finally so no later test sees it.
        Environment.SetEnvironmentVariable("GAME_INSTALLED_PACKAGES", "com.example.other");
        try
        {
            Assert.Contains("startActivity: com.example.other", Printed(() => share.OpenPackage("com.example.other")));
            Assert.Contains("未安装此软件：com.example.none", Printed(() => share.OpenPackage("com.example.none")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_INSTALLED_PACKAGES", null);
        }
    }

    [Fact]
    public void UmengCallsReachTheAnalyticsStandIn()
    {
        using (GameRun game = new GameRun())
        {
            string reset = "tap GameRoot/Canvas/ExperiencePage/UnderButton/ResetExperience\n";
            // Strengthen opens the experience page, then the reset is tapped twice.
            string output = game.Play("tap GameRoot/Canvas/LoginPage/Strengthen\n" + reset + reset);
            Assert.Contains("Umeng Analytics.StartWithAppKeyAndChannelId(YOUR_UMENG_APP_KEY, xiaomi)", output);
            // device_id is read back from the run's files, and Trim drops surrounding whitespace
            // such as a trailing newline.
            Assert.Contains("Umeng GA.ProfileSignIn(" + game.Read("device_id").Trim() + ")", output);
            Assert.Contains("Umeng Analytics.Event(ysj_advertise, {xiuxian=chongzhi})", output);
            Assert.Contains("Umeng GA.ProfileSignOff()", output);
        }
    }

    [Fact]
    public void InitAntiLogs()
    {
        TapAntiMgr anti = new UnityEngine.GameObject("TapAntiMgr").AddComponent<TapAntiMgr>();
        Assert.Contains("实名制初始化", Printed(anti.InitAnti));
    }
}
