using SyleTia.Classes;
using SyleTia.Classes.Controller;

namespace SyleTia.Tests;

public class RestartScheduleTests
{
    [Theory]
    [InlineData(30, 10, true)]   // the configured minute, 10 h after launch
    [InlineData(29, 10, false)]  // a minute early
    [InlineData(30, 5, false)]   // the configured minute, but within 7 h of launch
    public void ShouldRestartApp_AtTheConfiguredTime_OnlyOnceTheAppHasRunLongEnough(int minute, int hoursSinceLaunch, bool expected)
    {
        TestSetup.UseSettings("http://127.0.0.1:1/", s => s.RestartTime = "03:30");
        var now = new DateTime(2026, 3, 2, 3, minute, 0, DateTimeKind.Local);
        AppContextParams.LastLaunchTime = now.AddHours(-hoursSinceLaunch);

        Assert.Equal(expected, PlayerAppController.ShouldRestartApp(now, false));
    }
}
