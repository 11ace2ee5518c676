/*
 * Static helpers that Character.Init uses to size a model: one computes the display width from
 * table data by level, the other measures body width, height and radius from the box colliders
 * under the model's BodyBoxCols node.
 */
using System;
using UnityEngine;

public class CharacterUtil
{
    /// <summary>
    /// Width grows linearly from level 1: a base of 60 adding 4 per level gives 68 at level 3.
    /// </summary>
    public static int GetCharacterSpriteWidth(string characterId, int lv)
    {
        int lv1SpriteWidth = Db.GetInt(Table.Name.character, characterId, "lv1_sprite_width");
        int spriteWidthAddPerLv = Db.GetInt(Table.Name.character, characterId, "sprite_width_add_per_lv");

        int spriteWidth = lv1SpriteWidth + spriteWidthAddPerLv * (lv - 1);
        return spriteWidth;
    }

    /// <summary>
    /// Returns false and leaves the ref values untouched when there is no BodyBoxCols node.
    /// </summary>
    public static bool GetBodyWidthHeight(Transform charTr, ref float bodyWidth, ref float bodyHeight, ref float bodyRadius)
    {
        Transform bodyBoxColsTr = charTr.Find("BodyBoxCols");
        if (bodyBoxColsTr != null)
        {
            // Extremes start at opposite limits so the first collider sets both.
            Vector3 minMostBotLeft = new Vector3(float.MaxValue, float.MaxValue, 0);
            Vector3 maxMostTopRight = new Vector3(float.MinValue, float.MinValue, 0);
            for (int n = 0; n < bodyBoxColsTr.childCount; n++)
            {
                Transform child = bodyBoxColsTr.GetChild(n);
                BoxCollider2D boxCol = child.GetComponent<BoxCollider2D>();
                Bounds bounds = boxCol.bounds;
                minMostBotLeft.x = Math.Min(bounds.min.x, minMostBotLeft.x);
                minMostBotLeft.y = Math.Min(bounds.min.y, minMostBotLeft.y);
                maxMostTopRight.x = Math.Max(bounds.max.x, maxMostTopRight.x);
                maxMostTopRight.y = Math.Max(bounds.max.y, maxMostTopRight.y);
            }

            // _tr.localScale.x 효과를 없앰.
            float scaleRate = 1 / Mathf.Abs(charTr.lossyScale.x);
            minMostBotLeft *= scaleRate;
            maxMostTopRight *= scaleRate;

            // Width is twice the farther horizontal distance from the position to either edge, so
            // the body is treated as symmetric: edges 30 left and 50 right give 100. The radius is
            // the distance from the center to a corner.
            float xLen = Math.Max(
                Math.Abs(charTr.localPosition.x - minMostBotLeft.x),
                Math.Abs(charTr.localPosition.x - maxMostTopRight.x)
            );
            bodyWidth = xLen * 2;
            bodyHeight = maxMostTopRight.y - minMostBotLeft.y;
            float halfHeight = bodyHeight / 2;
            bodyRadius = Mathf.Sqrt(xLen * xLen + halfHeight * halfHeight);
            return true;
        }
        return false;
    }
}
