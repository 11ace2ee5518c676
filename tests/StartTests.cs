/*
 * Checks the start of the game: a new player's first screen, reading tables under a comma-decimal
 * culture, and loading the save on the next start through Fresh.Restart.
 */
using System.Globalization;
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
        Assert.Empty(MainFrame._battleObjMgr._monsterTeamEntityList);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void StartsAndReadsItsTablesOnAPhoneWithCommaDecimals()
    {
        if (Fresh.Run(this)) return;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is set inside the fresh copy, after Fresh.Run. It is restored in finally, so
        // later code reads numbers as before.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Host host = Fresh.StartGame();

            Assert.True(host.Click("UI/Lobby/Title/Bn_PrepareBattle"));    // the hero's skills read their numbers
            // These must come out as 1.5 and 0.8. Parsed with the de-DE rules, the dot would count
            // as a group separator.
            Assert.Equal(1.5f, Db.GetFloat(Table.Name.character, "Orc", "hp_rate"));
            Assert.Equal(0.8f, MainFrame._aniInfoMgr.GetAniInfo("Slime", "Idle")._totalDur);
            Fresh.AssertNoErrors();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheSaveIsLoadedAtTheNextStart()
    {
        if (Fresh.Run(this)) return;

        Host host = Fresh.StartGame();
        host.Click("UI/Lobby/Title/Bn_Free_GetGold");
        // Both the free gold and the cleared Slime must be found again after the restart.
        MainFrame._userData.SetMonsterNewClearLv("Slime", 1);
        Assert.Equal(11000, MainFrame._userData.GetCurGold());

        Fresh.Restart(typeof(StartTests), nameof(NextStart));
    }

    static void NextStart()
    {
        Host host = Fresh.StartGame();
        host.Wait(10f);

        Assert.Equal(11000, MainFrame._userData.GetCurGold());
        // The free gold button is still disabled, so its countdown carries over through the save.
        Assert.Contains("Bn_Free_GetGold [disabled]", host.Show("UI/Lobby/Title"));
        // One monster team entry, where a new player has none.
        Assert.Single(MainFrame._battleObjMgr._monsterTeamEntityList);
        Fresh.AssertNoErrors();
    }
}
