/*
 * Checks the battle prepare hub and the pages it opens: hero skills, the bestiary strip, skill
 * levels, item slots, items and item counts, each driven by host taps. OpenHub sets the record as
 * if the stages below a given number were cleared, which decides what is unlocked, and then opens
 * the hub from the title page. Each step costs 1000 times its number, so the tests spend exactly
 * the 3000 gems or 10000 gold and then check that the next step is refused. Two facts hand over to
 * a static method through Fresh.Restart to check that the change was saved.
 */
using UnityEngine;
using Xunit;

public class PrepareTests
{
    const string Hub = "UI/Lobby/BattlePrepare/";
    const string Eq = "UI/Lobby/EqItem/";

    /// <summary>
    /// Stages are cleared after the start and before the hub opens, so the hub shows the unlocks.
    /// </summary>
    static Host OpenHub(int tryingStageNo)
    {
        Host host = Fresh.StartGame();
        Fresh.ClearStagesBelow(tryingStageNo);
        host.Click("UI/Lobby/Title/Bn_PrepareBattle");
        return host;
    }

    [Fact]
    public void HubShowsUnlockedSkillsAndPointsAtTheFirstSlot()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenHub(5);    // skill 1021 and item slots unlocked, 3000 gems

        Assert.Contains("Skill_1021", host.Show("UI/Common/HeroInfo"));
        // The hand pointer sits on the item button while the hub is open, and it hides once the
        // hub closes.
        Transform hand = host.Resolve("UI/Common/Hand", false);
        Assert.True(hand.gameObject.activeSelf);
        Assert.Equal(host.Resolve(Hub + "Bn_EqItem", false).position, hand.position);

        host.Click(Hub + "Bn_CloseBattlePrepare");
        Assert.True(MainFrame._lobby._titlePage._isActive);
        Assert.False(hand.gameObject.activeSelf);
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void BestiaryShowsClearedMonstersAndWhereTheOthersAppear()
    {
        if (Fresh.Run(this)) return;
        Host host = Fresh.StartGame();
        // Slime is cleared at level 1 before the hub opens; the other monsters stay unknown.
        MainFrame._userData.SetMonsterNewClearLv("Slime", 1);
        host.Click("UI/Lobby/Title/Bn_PrepareBattle");

        // Tapping the fourth entry scrolls the strip to x = -750 within 0.5 s.
        host.Click(Hub + "ItemList/Monster_3");
        host.Wait(0.5f);
        string strip = host.Show(Hub + "ItemList");
        // A cleared monster shows its sprite. An unknown one shows the stage where it first
        // appears, here STAGE 2.
        Assert.Contains("Monster_0\n    CharSprite\n  Monster_1\n    Unknown\n    BottomLabel \"STAGE 2\"", strip);
        Assert.Equal(-750f, host.Resolve(Hub + "ItemList", false).localPosition.x);
        UISprite slime = host.Resolve(Hub + "ItemList/Monster_0/CharSprite", false).GetComponent<UISprite>();
        string frame = slime.spriteName;
        host.Wait(0.4f);
        Assert.NotEqual(frame, slime.spriteName);    // idle: two frames in 0.8 s
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void SkillLevelCostsLevelTimesThousandGems()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenHub(3);    // skill 1021 unlocked
        host.Click(Hub + "Bn_Skill");

        host.Click("UI/Lobby/Skill/Bn_LvUpSkill_PayGem");    // Lv.1 -> 2: 1000 gems
        host.Click("UI/Lobby/Skill/Bn_LvUpSkill_PayGem");    // Lv.2 -> 3: 2000 gems
        // 1000 + 2000 = 3000 gems: all of the starting gems are spent, and the skill is at level
        // 3.
        Assert.Contains("\"Lv.3\"", host.Show("UI/Lobby/Skill/ItemList/ItemIcon_0"));
        Assert.Contains("400%", host.Show("UI/Lobby/Skill/ItemInfo/Desc"));    // skill_attr 102103
        Assert.Equal(0, MainFrame._userData.GetCurGem());

        host.Click("UI/Lobby/Skill/Bn_LvUpSkill_PayGem");    // 3000 gems
        // With no gems left, the level 3 to 4 step is refused with a message.
        Assert.Contains(Db.GetLanguageStr("not_enough_gems"), host.Show("UI/Common/DisappearCenterMsg"));
        host.Click("UI/Lobby/Skill/ItemList/ItemIcon_1");    // 1022, locked
        // For a locked skill, the level-up button does not take the tap.
        Assert.False(host.Click("UI/Lobby/Skill/Bn_LvUpSkill_PayGem"));
        Fresh.AssertNoErrors();
        Fresh.Restart(typeof(PrepareTests), nameof(SkillLevelIsKept));
    }

    static void SkillLevelIsKept()
    {
        Fresh.StartGame();
        Assert.Equal(3, MainFrame._userData.GetSkillLv(1021));
        Assert.Equal(0, MainFrame._userData.GetCurGem());
        Assert.Equal(0, MainFrame._assertFailedCnt);    // the start's check of gems spent against the record
    }

    [Fact]
    public void ItemSlotIsBoughtWithGems()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenHub(5);
        host.Click(Hub + "Bn_EqItem");    // opens on the slot entry

        host.Click(Eq + "Bn_PayDiamond");    // 1000 gems
        host.Click(Eq + "ItemList/ItemIcon_5");
        host.Click(Eq + "Bn_PayDiamond");    // 2000 gems
        // Two slots are bought, from none, for 1000 + 2000 gems. The hero panel now shows slot 1,
        // and the empty-slot warning is up because no item is in the slots.
        Assert.Equal(2, MainFrame._userData.GetEqItemSlotCnt());
        Assert.Equal(0, MainFrame._userData.GetCurGem());
        Assert.Contains("Common_EqItem_1", host.Show("UI/Common/HeroInfo"));
        Assert.True(host.Resolve("UI/Common/EmptyItemSlotWarning/Label", false).gameObject.activeSelf);

        host.Click(Eq + "Bn_PayDiamond");    // 3000 gems
        Assert.Contains(Db.GetLanguageStr("not_enough_gems"), host.Show("UI/Common/DisappearCenterMsg"));
        // The refused third slot leaves the count at 2.
        Assert.Equal(2, MainFrame._userData.GetEqItemSlotCnt());
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void ItemGoesIntoTheFirstEmptySlotAndOut()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenHub(10);    // Drone1 and Leaf unlocked
        // There is only one slot, so a second item has no room.
        MainFrame._userData.AddEqItemSlot();
        host.Click(Hub + "Bn_EqItem");    // opens on Drone1

        host.Click(Eq + "Bn_ToggleUse");
        Assert.Equal(EqItemId.Drone1, MainFrame._userData.GetEqItemSlotItemId(0));
        host.Click(Eq + "ItemList/ItemIcon_2");
        host.Click(Eq + "Bn_ToggleUse");    // Leaf: the only slot is taken
        Assert.Contains(Db.GetLanguageStr("no_empty_item_slots"), host.Show("UI/Common/DisappearCenterMsg"));

        // Tapping the item in the hero panel selects it. The next toggle takes it out, which frees
        // the slot for Leaf.
        host.Click("UI/Common/HeroInfo/Common_EqItem_0");    // selects Drone1
        host.Click(Eq + "Bn_ToggleUse");
        host.Click(Eq + "ItemList/ItemIcon_2");
        host.Click(Eq + "Bn_ToggleUse");
        Assert.Contains("Leaf", host.Show("UI/Common/HeroInfo/Common_EqItem_0"));
        Fresh.AssertNoErrors();
        Fresh.Restart(typeof(PrepareTests), nameof(LeafIsKeptInTheSlot));
    }

    static void LeafIsKeptInTheSlot()
    {
        Fresh.StartGame();
        Assert.Equal(EqItemId.Leaf, MainFrame._userData.GetEqItemSlotItemId(0));
    }

    [Fact]
    public void ItemCountIsExpandedWithGold()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenHub(4);    // Drone1 unlocked, 10000 gold
        host.Click(Hub + "Bn_EqItem");

        for (int i = 0; i < 4; i++)
            host.Click(Eq + "Bn_UpgradeItem");    // 1000 + 2000 + 3000 + 4000 gold
        // Drone1 goes from 1 to 5, spending 1000 + 2000 + 3000 + 4000 = 10000 gold, which is all
        // of it.
        Assert.Equal(5, MainFrame._userData.GetEqItemCnt(EqItemId.Drone1));
        Assert.Equal(0, MainFrame._userData.GetCurGold());
        Assert.Contains("(x5 -> x6)", host.Show(Eq + "Bn_UpgradeItem/Label"));

        host.Click(Eq + "Bn_UpgradeItem");    // 5000 gold
        Assert.Contains(Db.GetLanguageStr("not_enough_gold_coins"), host.Show("UI/Common/DisappearCenterMsg"));
        // The step is refused and the count stays at 5.
        Assert.Equal(5, MainFrame._userData.GetEqItemCnt(EqItemId.Drone1));
        Fresh.AssertNoErrors();
    }

    [Fact]
    public void CrossPromotionOpensTheStoreAndCloseReturnsToTheHub()
    {
        if (Fresh.Run(this)) return;
        Host host = OpenHub(0);
        host.Click(Hub + "Bn_EqItem");

        // The seventh entry is the cross promotion, and its button opens the other game's store
        // page.
        host.Click(Eq + "ItemList/ItemIcon_6");
        host.Click(Eq + "Bn_PlayCrossPromotionGame");
        Assert.Equal("market://details?id=com.example.crossgame", Application.lastOpenedURL);
        host.Click(Eq + "Bn_CloseItemSelect");
        // Closing the item page goes back to the hub, not to the title page.
        Assert.True(MainFrame._lobby._battlePreparePage._isActive);
        Fresh.AssertNoErrors();
    }
}
