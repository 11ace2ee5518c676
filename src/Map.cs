/*
 * Builds a battle map from a tab-separated text resource and answers tile queries on it. Init
 * reads the rows, pads them with copies of the top and bottom rows, and flips them so row 0 is the
 * bottom. It creates one Tile per cell, flood-fills cells with the same description into
 * TileGroups for sprite choice, and collects placeable cells, hero spawns and camera limits.
 * Monster spawn helpers read the battle camera and hero through MainFrame._battleObjMgr, as Init
 * itself does, so this Map must be the one held in _battleObjMgr._map. Coordinates are tile
 * indices with x to the right and y upward.
 */
using UnityEngine;
using System.Collections.Generic;
using g3;

public class Map
{
    /// <summary>
    /// Copies of the file's first line added above the map, giving open space over the level.
    /// </summary>
    public const int _upperEmptyAreaHeightTileCnt = 50;
    /// <summary>
    /// Copies of the file's last line added below the map, giving ground under the level.
    /// </summary>
    public const int _bottomStratumAreaHeightTileCnt = 10;

    public string _mapId = string.Empty;
    public string _tileSetId = string.Empty;
    public Tile[,] _tileMap;
    public Vector2i _mapSize = new Vector2i(0, 0);
    public List<TileGroup> _tileGroupList = new List<TileGroup>();
    public List<Vector2i> _placeablePosList = new List<Vector2i>();
    public List<Tile> _heroSpawnTileList = new List<Tile>();
    public Tile _sealStonePlaceTile;

    /// <summary>
    /// Start inverted so any real value replaces them; Init sets both from corner tiles.
    /// </summary>
    public Vector3 _battleCameraLocalPosMin = new Vector3(float.MaxValue, float.MaxValue, 0);
    public Vector3 _battleCameraLocalPosMax = new Vector3(-float.MaxValue, -float.MaxValue, 0);
    
    /// <summary>
    /// Filled by Tile.AddTouchMonster with each tile touched in the current frame; each tile
    /// appears once.
    /// </summary>
    public List<Tile> _touchCharacterTileList = new List<Tile>();

    /// <summary>
    /// Frame stamp that Tile compares against to clear its touch list lazily; it is not advanced in
    /// this file.
    /// </summary>
    public int _frameCnt;

    /// <summary>
    /// mapId must contain at least one '_'; the part after the first '_' is the tile-set id, e.g.
    /// "a_b_c" gives "b". Each row of the resource must have the same number of tab-separated
    /// cells.
    /// </summary>
    public void Init(string mapId)
    {
        _mapId = mapId;
        _tileSetId = _mapId.Split('_')[1];

        // Bg Color
        {
            // bg_color is "r,g,b" in 0 to 255, scaled to 0 to 1, e.g. "255,128,0" gives (1, 0.502,
            // 0) with full alpha.
            string bgColorStr = Db.GetStr(Table.Name.tile_set, _tileSetId, "bg_color");
            string[] bgColorSplitStrs = bgColorStr.Split(',');
            Color bgColor = new Color(
                float.Parse(bgColorSplitStrs[0]) / 255.0f,
                float.Parse(bgColorSplitStrs[1]) / 255.0f,
                float.Parse(bgColorSplitStrs[2]) / 255.0f,
                1.0f
                );

            Transform bgTex = MainFrame._uiRootTr.Find("Bg/Texture");
            bgTex.GetComponent<UITexture>().color = bgColor;
        }

        List<List<string>> revertTileDescList = new List<List<string>>();        
        TextAsset textAsset = Resources.Load(string.Format("Map/{0}", mapId)) as TextAsset;
        Util.Assert(textAsset != null);
        string[] lines = textAsset.text.Split('\n');        
        List<string> fixedLines = new List<string>();

        // 마지막에서 엔터치는 버릇때문에 이런 코드 넣었음.
        for (int y = 0; y < lines.Length; y++)
        {
            var tiles = lines[y].Split('\t');
            // Only the last line may be dropped: if its cell count differs from the first line's,
            // it must hold at most one field, i.e. a blank line left by a final newline.
            if (y == (lines.Length - 1))
            {
                if (tiles.Length != lines[0].Split('\t').Length)
                {
                    Util.Assert(tiles.Length <= 1);
                    break;
                }
            }

            fixedLines.Add(lines[y]);
        }

        for (int i = 0; i < _upperEmptyAreaHeightTileCnt; i++)
        {
            // Inserting at index 0 each time copies the current top row, so all 50 new rows match
            // the file's first line.
            fixedLines.Insert(0, fixedLines[0]);
        }

        for (int i = 0; i < _bottomStratumAreaHeightTileCnt; i++)
        {
            fixedLines.Add(fixedLines[fixedLines.Count - 1]);
        }

        Vector2i tileMapSize = new Vector2i(fixedLines[0].Split('\t').Length, fixedLines.Count);

        // Walks the padded lines from last to first so the file's bottom line becomes y = 0. A
        // 20-row, 30-column file gives 20 + 50 + 10 = 80 rows and a 30 x 80 map, with y = 79 being
        // the file's first line.
        int lineIdx = fixedLines.Count - 1;
        int revertTileDescListIdx = 0;

        while (lineIdx >= 0)
        {
            Util.Assert(revertTileDescListIdx < tileMapSize.y);
            revertTileDescList.Add(new List<string>());

            string line = fixedLines[lineIdx];
            // Strips a trailing carriage return so Windows line endings do not leak into the last
            // cell.
            if (line[line.Length - 1] == '\r')
            {
                line = line.Remove(line.Length - 1);
            }

            string[] tiles = line.Split('\t');
            Util.Assert(tiles.Length == tileMapSize.x);

            for (int tileIdx = 0; tileIdx < tileMapSize.x; tileIdx++)
            {
                string tileDesc = tiles[tileIdx];
                revertTileDescList[revertTileDescListIdx].Add(tileDesc);
            }

            lineIdx--;
            revertTileDescListIdx++;
        }

        _mapSize = new Vector2i(revertTileDescList[0].Count, revertTileDescList.Count);

        Util.Assert(_tileMap == null);
        // _tileMap is indexed [x, y] while revertTileDescList is [y][x].
        _tileMap = new Tile[_mapSize.x, _mapSize.y];
        for (int y = 0; y < _mapSize.y; y++)
        {
            for (int x = 0; x < _mapSize.x; x++)
            {
                string tileDesc = revertTileDescList[y][x];
                _tileMap[x, y] = new Tile(tileDesc, x, y);
            }
        }

        Util.Assert(_tileGroupList.Count == 0);
        _tileGroupList.Clear();
        // Any cell with a non-empty description not yet in a group starts a new group. Groups join
        // 4-way neighbours with the exact same description string, not only the same first letter.
        // Empty cells keep group index -1.
        for (int x = 0; x < _mapSize.x; x++)
        {
            for (int y = 0; y < _mapSize.y; y++)
            {
                Tile tile = _tileMap[x, y];

                if (tile._tileDesc.Length > 0 && tile._tileGroupIdx == -1)
                {
                    int newGroupIdx = _tileGroupList.Count;
                    TileGroup newGroup = new TileGroup();
                    newGroup._idx = newGroupIdx;
                    newGroup._groupTileDesc = tile._tileDesc;
                    _tileGroupList.Add(newGroup);

                    List<Tile> curSetTiles = new List<Tile>();
                    curSetTiles.Add(tile);
                    // Each MakeTileGroup call handles one ring of the flood fill and returns the
                    // next ring; it stops when a ring is empty.
                    while (curSetTiles.Count > 0)
                    {
                        curSetTiles = MakeTileGroup(newGroup, curSetTiles);
                    }
                }
            }
        }
        
        Util.Assert(_placeablePosList.Count == 0);
        _placeablePosList.Clear();
        Util.Assert(_heroSpawnTileList.Count == 0);
        _heroSpawnTileList.Clear();
        for (int x = 0; x < _mapSize.x; x++)
        {
            for (int y = 0; y < _mapSize.y; y++)
            {
                Tile tile = _tileMap[x, y];
                tile.Init();
                
                if (tile._type == Tile.Type.Empty)
                {
                    // Row 0 has no tile below it, so an empty cell there is never placeable.
                    var tileUnderTile = (y > 0) ? _tileMap[x, y - 1] : tile;
                    // An empty cell counts as placeable when the cell directly below is Solid or a
                    // Bridge, i.e. something can stand there.
                    if (tileUnderTile._type == Tile.Type.Solid || tileUnderTile._type == Tile.Type.Bridge)
                    {
                        _placeablePosList.Add(new Vector2i(x, y));
                    }
                }
                else if (tile._type == Tile.Type.HeroSpawn)
                {
                    Debug.Log(string.Format("Hero SpawnPos {0}, {1}", tile._x, tile._y));
                    _heroSpawnTileList.Add(tile);
                }
                else if (tile._type == Tile.Type.SealStone)
                {
                    // If several SealStone tiles existed, the last one scanned would be kept.
                    _sealStonePlaceTile = tile;
                }
            }
        }

        // Size of the battle view in map local units; e.g. a 1280-pixel NGUI width with a root
        // scale of 0.5 gives 2560.
        float battleScreenWidth = Config._nguiScreenPixelWidth * (1.0f / Config._battleRootLocalScale);
        float battleScreenHeight = Config._nguiScreenPixelHeight * (1.0f / Config._battleRootLocalScale);

        {
            // Reads through _battleObjMgr._map, so Init must be called on the Map already assigned
            // there. Column 1 is used rather than 0, and the min is moved right by half the screen
            // width so the camera centre never shows past the left limit.
            Tile tile = MainFrame._battleObjMgr._map._tileMap[1, 0];
            _battleCameraLocalPosMin = tile.GetLocalPos();
            _battleCameraLocalPosMin.x += battleScreenWidth / 2; // 화면 반폭은 뺄 수 없으므로... 
        }

        {
            Tile tile = MainFrame._battleObjMgr._map._tileMap[
                MainFrame._battleObjMgr._map._mapSize.x - 2, 
                MainFrame._battleObjMgr._map._mapSize.y - 1];
            // The max uses the top row and the second-to-last column, moved left by half the
            // screen width; the assert needs the map wider than the screen.
            _battleCameraLocalPosMax = tile.GetLocalPos();
            _battleCameraLocalPosMax.x -= battleScreenWidth / 2;    // 화면 반폭은 뺄 수 없으므로...
        }
        
        Util.Assert(_battleCameraLocalPosMax.x > _battleCameraLocalPosMin.x && _battleCameraLocalPosMax.y > _battleCameraLocalPosMin.y);
    }

    /// <summary>
    /// Hides every tile's sprite and drops the grid; _mapSize is left unchanged.
    /// </summary>
    public void Uninit()
    {
        _tileGroupList.Clear();
        _placeablePosList.Clear();
        _heroSpawnTileList.Clear();

        for (int x = 0; x < _mapSize.x; x++)
        {
            for (int y = 0; y < _mapSize.y; y++)
            {
                Tile tile = _tileMap[x, y];
                tile.Uninit();
            }
        }

        _tileMap = null;
    }
    
    /// <summary>
    /// Assigns every tile in the current ring to the group and grows the group's bounding box. It
    /// then returns the unassigned neighbours with the same description; the Contains check keeps a
    /// tile shared by two ring tiles from being added twice.
    /// </summary>
    List<Tile> MakeTileGroup(TileGroup tileGroup, List<Tile> curSetTiles)
    {
        for (int i = 0; i < curSetTiles.Count; i++)
        {
            Tile curSetTile = curSetTiles[i];
            Vector2i curSetTilePos = new Vector2i(curSetTile._x, curSetTile._y);

            Util.Assert(curSetTile._tileDesc.Length > 0 && curSetTile._tileDesc == tileGroup._groupTileDesc);
            curSetTile._tileGroupIdx = tileGroup._idx;

            tileGroup._min = new Vector2i(Mathf.Min(curSetTilePos.x, tileGroup._min.x), Mathf.Min(curSetTilePos.y, tileGroup._min.y));
            tileGroup._max = new Vector2i(Mathf.Max(curSetTilePos.x, tileGroup._max.x), Mathf.Max(curSetTilePos.y, tileGroup._max.y));
        }

        List<Tile> nextSetTiles = new List<Tile>();

        for (int i = 0; i < curSetTiles.Count; i++)
        {
            Tile curSetTile = curSetTiles[i];
            Vector2i curSetTilePos = new Vector2i(curSetTile._x, curSetTile._y);

            for (int j = 0; j < Util._quadDirs.Count; j++)
            {
                Tile nextSetTile = GetTile(curSetTilePos.x + Util._quadDirs[j].x, curSetTilePos.y + Util._quadDirs[j].y);
                if (nextSetTile != null &&
                    nextSetTile._tileGroupIdx == -1 &&
                    nextSetTile._tileDesc == tileGroup._groupTileDesc &&
                    !nextSetTiles.Contains(nextSetTile))
                {
                    nextSetTiles.Add(nextSetTile);
                }
            }
        }

        return nextSetTiles;
    }

    /// <summary>
    /// Only Left and Right are handled, taken from row 0's outer columns; any other direction
    /// asserts and returns 0.
    /// </summary>
    public float GetBound(Dir dir)
    {
        if (dir == Dir.Left)
        {
            return _tileMap[0, 0].GetBound(Dir.Left);
        }
        else if (dir == Dir.Right)
        {
            return _tileMap[_mapSize.x - 1, 0].GetBound(Dir.Right);
        }
        else Util.Assert(false);

        return 0;
    }

    public Vector3 RandHeroSpawnPos()
    {
        Util.Assert(_heroSpawnTileList.Count > 0);
        // Picks uniformly from the spawn tiles; the max is inclusive, hence Count - 1.
        int randSpawnTile_Idx = Util.RandomIntMaxInclusive(0, _heroSpawnTileList.Count - 1);
        Tile spawnTile = _heroSpawnTileList[randSpawnTile_Idx];

        return Util.TilePos2LocalPos(spawnTile._x, spawnTile._y);
    }

    /// <summary>
    /// Looks only at placeable cells whose column is strictly within half a screen of the camera's
    /// tile column. Left returns the one with the smallest x, Right the one with the largest. With
    /// a half width of 7 and the camera at x = 20, only columns 14 to 26 count. On ties the earlier
    /// list entry wins, and since the list is built column by column from the bottom, that is the
    /// lowest cell. Asserts if no cell qualifies.
    /// </summary>
    public Vector2i GetScreenBoundaryMonsterSpawnTilePos(Dir dir)
    {
        Vector2i battleCameraTilePos = Util.LocalPos2TilePos(MainFrame._battleObjMgr.CalcBattleCameraLocalPos());

        int battleScreenHalfHorTileCnt = Config._battleScreenHorTileCnt / 2;
        int battleScreenHalfVerTileCnt = Config._battleScreenVerTileCnt / 2;

        Vector2i spawnTilePos_min = new Vector2i(int.MaxValue, 0);
        Vector2i spawnTilePos_max = new Vector2i(int.MinValue, 0);

        for (int i = 0; i < _placeablePosList.Count; i++)
        {
            Vector2i tilePos = _placeablePosList[i];

            if (Mathf.Abs(tilePos.x - battleCameraTilePos.x) < battleScreenHalfHorTileCnt)
            {
                if (tilePos.x < spawnTilePos_min.x)
                {
                    spawnTilePos_min = tilePos;
                }

                if (tilePos.x > spawnTilePos_max.x)
                {
                    spawnTilePos_max = tilePos;
                }
            }
        }

        Util.Assert(spawnTilePos_min.x != int.MaxValue);
        Util.Assert(spawnTilePos_max.x != int.MinValue);

        Vector2i spawnTile = new Vector2i();
        switch (dir)
        {
            case Dir.Left:
                spawnTile = spawnTilePos_min;
                break;

            case Dir.Right:
                spawnTile = spawnTilePos_max;
                break;

            default:
                Util.Assert(false);
                break;
        }

        return spawnTile;
    }

    public Vector2i RandWalkerMonsterSpawnPos()
    {
        Vector2i battleCameraTilePos = Util.LocalPos2TilePos(MainFrame._battleObjMgr.CalcBattleCameraLocalPos());
        Vector2i heroTilePos = MainFrame._battleObjMgr._hero.GetTilePos();

        int battleScreenHalfHorTileCnt = Config._battleScreenHorTileCnt / 2;
        int battleScreenHalfVerTileCnt = Config._battleScreenVerTileCnt / 2;

        // A side is rejected when its spawn cell lies within half a screen minus 2 columns of the
        // hero. With a half width of 7 that is 5: a hero at x = 16 and a left cell at x = 14 are 2
        // apart, so the right side is used. If both are too close, the left check wins and the
        // right side is chosen.
        int minDistTileCnt = battleScreenHalfHorTileCnt - 2;
        int spawnDirValue = 0;

        Vector2i leftSpawnTile = GetScreenBoundaryMonsterSpawnTilePos(Dir.Left);
        Vector2i rightSpawnTile = GetScreenBoundaryMonsterSpawnTilePos(Dir.Right);

        if (Mathf.Abs(leftSpawnTile.x - heroTilePos.x) < minDistTileCnt)
        {
            spawnDirValue = 1;
        }
        else if (Mathf.Abs(rightSpawnTile.x - heroTilePos.x) < minDistTileCnt)
        {
            spawnDirValue = -1;
        }
        else spawnDirValue = (Util.RandomIntMaxInclusive(0, 1) == 0 ? -1 : 1);
        
        Vector2i spawnTile = (spawnDirValue == 1 ? rightSpawnTile : leftSpawnTile);
        return spawnTile;
    }

    /// <summary>
    /// Picks one of three edges at random: the row just above the screen at a random column, or the
    /// column just left or right of the screen at a height from the camera row up to half a screen
    /// above it. The result is not clamped to the map and may lie outside it.
    /// </summary>
    public Vector2i RandFlyerMonsterSpawnPos()
    {
        Vector2i battleCameraTilePos = Util.LocalPos2TilePos(MainFrame._battleObjMgr.CalcBattleCameraLocalPos());

        int battleScreenHalfHorTileCnt = Config._battleScreenHorTileCnt / 2;
        int battleScreenHalfVerTileCnt = Config._battleScreenVerTileCnt / 2;

        int heroOutsideMinDistTileCnt = battleScreenHalfHorTileCnt;
        Vector2i spawnTilePos = battleCameraTilePos;

        switch (Util.RandomIntMaxInclusive(0, 2))
        {
            case 0:
                spawnTilePos = new Vector2i(
                    battleCameraTilePos.x + Util.RandomIntMaxInclusive(-battleScreenHalfHorTileCnt, battleScreenHalfHorTileCnt),
                    battleCameraTilePos.y + battleScreenHalfVerTileCnt + 1);
                break;

            case 1:
                spawnTilePos = new Vector2i(
                    battleCameraTilePos.x - battleScreenHalfHorTileCnt - 1,
                    battleCameraTilePos.y + Util.RandomIntMaxInclusive(0, battleScreenHalfVerTileCnt));
                break;
                
            case 2:
                spawnTilePos = new Vector2i(
                    battleCameraTilePos.x + battleScreenHalfHorTileCnt + 1,
                    battleCameraTilePos.y + Util.RandomIntMaxInclusive(0, battleScreenHalfVerTileCnt));
                break;
                
            default:
                Util.Assert(false);
                break;
        }

        return spawnTilePos;                
    }

    public Tile GetTile(Vector2i pos)
    {
        return GetTile(pos.x, pos.y);
    }

    /// <summary>
    /// Returns null for any index outside the map.
    /// </summary>
    public Tile GetTile(int xIdx, int yIdx)
    {
        if (0 <= xIdx && xIdx < _mapSize.x &&
            0 <= yIdx && yIdx < _mapSize.y)
        {
            Tile tile = _tileMap[xIdx, yIdx];
            Util.Assert(tile != null);
            return tile;
        }

        return null;
    }

    public Tile.Type GetTileType(Vector2i pos)
    {
        return GetTileType(pos.x, pos.y);
    }

    /// <summary>
    /// Outside the map this reports Solid, so callers treat the map's edge as a wall.
    /// </summary>
    public Tile.Type GetTileType(int x, int y)
    {
        Tile tile = GetTile(x, y);
        if (tile != null)
        {
            return tile._type;
        }

        return Tile.Type.Solid;
    }

    /// <summary>
    /// tileTypeFlags is a mask of Tile.Type bits. With Meetable (Solid | Bridge = 4 | 8 = 12), a
    /// Bridge tile matches because 8 &amp; 12 is non-zero. The scan starts next to the base tile,
    /// never on it, and returns null if nothing matches. Up raises y and Down lowers it because row
    /// 0 is the bottom.
    /// </summary>
    public Tile FindFirstMeetTile(int tileTypeFlags, int baseXIdx, int baseYIdx, Dir dir)
    {
        if (dir == Dir.Left)
        {
            for (int x = baseXIdx - 1; x >= 0; x--)
            {
                Tile.Type type = _tileMap[x, baseYIdx]._type;
                if ((type & (Tile.Type)tileTypeFlags) != 0)
                {
                    return _tileMap[x, baseYIdx];
                }
            }
        }
        else if (dir == Dir.Right)
        {
            for (int x = baseXIdx + 1; x < _mapSize.x; x++)
            {
                Tile.Type type = _tileMap[x, baseYIdx]._type;
                if ((type & (Tile.Type)tileTypeFlags) != 0)
                {
                    return _tileMap[x, baseYIdx];
                }
            }
        }
        else if (dir == Dir.Up)
        {
            for (int y = baseYIdx + 1; y < _mapSize.y; y++)
            {
                Tile.Type type = _tileMap[baseXIdx, y]._type;
                if ((type & (Tile.Type)tileTypeFlags) != 0)
                {
                    return _tileMap[baseXIdx, y];
                }
            }
        }
        else if (dir == Dir.Down)
        {
            // Starting at the top row when the base is above the map lets a downward search begin
            // from outside the grid.
            for (int y = Mathf.Min(baseYIdx - 1, _mapSize.y - 1); y >= 0; y--)
            {
                Tile.Type type = _tileMap[baseXIdx, y]._type;
                if ((type & (Tile.Type)tileTypeFlags) != 0)
                {
                    return _tileMap[baseXIdx, y];
                }
            }
        }
        else Util.Assert(false);

        return null;
    }

    /// <summary>
    /// True if any placeable cell lies in column x, at any height.
    /// </summary>
    public bool IsPlaceablePos(int x)
    {
        for (int i = 0; i < _placeablePosList.Count; i++)
        {
            if (_placeablePosList[i].x == x)
            {
                return true;
            }
        }

        return false;
    }
}
