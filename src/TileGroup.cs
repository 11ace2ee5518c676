/*
 * Chooses which sprite variant a grouped tile uses, from the tile's letter and its place within
 * the group's bounding box. Map.Init fills _idx, _groupTileDesc and the _min/_max box during its
 * flood fill, and Tile.SetVisible calls GetTileSpriteCode to get the tile_set column that holds
 * the sprite.
 */
using UnityEngine;
using g3;

public class TileGroup
{
    public int _idx = -1;
    public string _groupTileDesc = string.Empty;
    /// <summary>
    /// Start at the extremes so the first tile added replaces both corners.
    /// </summary>
    public Vector2i _min = new Vector2i(int.MaxValue, int.MaxValue);
    public Vector2i _max = new Vector2i(int.MinValue, int.MinValue);

    public TileGroup()
    {
    }

    /// <summary>
    /// Because y grows upward, _max.y is the group's top row. Rows are tested before columns and
    /// min before max, so a one-row group uses the top variants and a one-column group the left
    /// ones. The box, not neighbouring cells, decides the variant, so in a non-rectangular group a
    /// tile counts as an edge only on the box's outer lines.
    /// </summary>
    public string GetTileSpriteCode(string tileShowingType, Vector2i tilePos)
    {
        string tileSpriteType = string.Empty;
        switch (tileShowingType)
        {
            // Top row 1 to 3, middle rows 4 to 6, bottom row 7 to 9, each ordered left, centre,
            // right; a 3 x 3 group uses each variant once.
            case "a":
                if (tilePos.y == _max.y)
                {
                    if (tilePos.x == _min.x)
                    {
                        tileSpriteType = "a1";
                    }
                    else if (tilePos.x == _max.x)
                    {
                        tileSpriteType = "a3";
                    }
                    else
                    {
                        tileSpriteType = "a2";
                    }
                }
                else if (tilePos.y == _min.y)
                {
                    if (tilePos.x == _min.x)
                    {
                        tileSpriteType = "a7";
                    }
                    else if (tilePos.x == _max.x)
                    {
                        tileSpriteType = "a9";
                    }
                    else
                    {
                        tileSpriteType = "a8";
                    }
                }
                else
                {
                    if (tilePos.x == _min.x)
                    {
                        tileSpriteType = "a4";
                    }
                    else if (tilePos.x == _max.x)
                    {
                        tileSpriteType = "a6";
                    }
                    else
                    {
                        tileSpriteType = "a5";
                    }
                }
                break;

            // Like "a" but with no separate bottom row: every row under the top uses 4 to 6.
            case "b":
                if (tilePos.y == _max.y)
                {
                    if (tilePos.x == _min.x)
                    {
                        tileSpriteType = "b1";
                    }
                    else if (tilePos.x == _max.x)
                    {
                        tileSpriteType = "b3";
                    }
                    else
                    {
                        tileSpriteType = "b2";
                    }
                }
                else
                {
                    if (tilePos.x == _min.x)
                    {
                        tileSpriteType = "b4";
                    }
                    else if (tilePos.x == _max.x)
                    {
                        tileSpriteType = "b6";
                    }
                    else
                    {
                        tileSpriteType = "b5";
                    }
                }
                break;

            // Only the top row differs: c1 on top, c2 below, whatever the column.
            case "c":
                if (tilePos.y == _max.y)
                {
                    tileSpriteType = "c1";
                }
                else
                {
                    tileSpriteType = "c2";
                }
                break;

            case "p":
                tileSpriteType = "p";
                break;

            default:
                // An unknown letter asserts and an empty code is returned.
                Util.Assert(false, tileShowingType);
                break;
        }

        return tileSpriteType;
    }
}
