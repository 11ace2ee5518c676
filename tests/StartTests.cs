using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerComesUpOnTheTitlePageWithNoErrors()
    {
        if (Fresh.Run(this)) return;

        Host host = Fresh.StartGame();
        host.Wait(10f);

        Assert.True(MainFrame._lobby._titlePage._isActive);
        Assert.Contains("Version \"v0.902(23)\"", host.Show("UI/Lobby/Title"));
        Assert.Equal(0, MainFrame._assertFailedCnt);
        Assert.Equal(0, MainFrame._exceptionCnt);
    }
}
