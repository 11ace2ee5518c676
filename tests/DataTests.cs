/*
 * Loads the game and checks that the shipped tables fit together: every stage's map, every monster
 * named in the monster sets plus Hero2, their skills and their Idle animation.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void ShippedDataLoadsAndEveryReferenceResolves()
    {
        if (Fresh.Run(this)) return;
        Fresh.StartGame();

        var monsterIds = new HashSet<string>();
        // Stages 0 through Const.INFINITY_STAGE_NO each load their map, which must have a hero
        // spawn tile, and Uninit releases it before the next.
        for (int stageNo = 0; stageNo <= Const.INFINITY_STAGE_NO; stageNo++)
        {
            var map = new Map();
            map.Init(Db.GetStr(Table.Name.stage, stageNo.ToString(), "map_id"));
            Assert.NotEmpty(map._heroSpawnTileList);
            map.Uninit();
        }
        // Rows are read from 1 until one is missing. Each list alternates an id and a number, so
        // even entries are ids: a,5,b,2 gives a and b, and a trailing id with no number is skipped
        // by i + 1 < Length.
        for (int row = 1; Db.IsExist(Table.Name.monster_set, row.ToString()); row++)
        {
            foreach (string col in new[] { "boss_monster_id_gravity_list", "mid_monster_id_gravity_list", "low_monster_id_gravity_list" })
            {
                string[] list = Db.GetStr(Table.Name.monster_set, row.ToString(), col).Split(',');
                for (int i = 0; i + 1 < list.Length; i += 2)
                    monsterIds.Add(list[i]);
            }
        }
        // Hero2 is checked too, and Orc must turn up so the sets are known to have been read.
        monsterIds.Add("Hero2");
        Assert.Contains("Orc", monsterIds);
        foreach (string chId in monsterIds)
        {
            Assert.True(Db.IsExist(Table.Name.character, chId), chId);
            int skillId = Db.GetInt(Table.Name.character, chId, "skill_id");
            // A skill_id of 0 means none; any other must be a row of the skill table.
            Assert.True(skillId == 0 || Db.IsExist(Table.Name.skill, skillId.ToString()), chId);
            string aniObject = Db.GetStr(Table.Name.character, chId, "ani_object_name");
            Assert.NotNull(MainFrame._aniInfoMgr.GetAniInfo(aniObject, "Idle"));
        }
        Fresh.AssertNoErrors();
    }
}
