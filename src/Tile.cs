/*
 * Holds one map cell: its description text, the type chosen from the description's first letter,
 * its tile-group index and grid position. It shows a pooled sprite when made visible, and keeps a
 * list of monsters touching it that is only valid for the map's current frame stamp. It also
 * converts its position into edges and local coordinates, and tests whether a tile position falls
 * within the battle screen around the camera tile.
 */
using UnityEngine;
using System.Collections.Generic;
using g3;

public class Tile
{
    /// <summary>
    /// Each value is a separate bit so several types can be combined into a mask, as in Property
    /// and Map.FindFirstMeetTile.
    /// </summary>
    public enum Type
    {
        Invalid = 1 << 0,
        Empty = 1 << 1,
        Solid = 1 << 2,
        Bridge = 1 << 3,
        Jump = 1 << 4,
        HeroSpawn = 1 << 5,
        SealStone = 1 << 6,
        // The map edge. No tile is given it yet: Map.GetTileType answers Solid outside the map.
        Edge = 1 << 7,
    }

    /// <summary>
    /// Type masks by what a tile does to a walker: Solid blocks it on every side, and Meetable
    /// (Solid or Bridge) is what it can stand on.
    /// </summary>
    public enum Property
    {
        Solid = (int)Type.Solid,
        Meetable = (int)(Type.Solid | Type.Bridge),
    }

    public string _tileDesc = string.Empty;
    public string _tileShowingType = string.Empty;
    public Type _type = Type.Invalid;
    /// <summary>
    /// Stays -1 for cells with an empty description; Map.Init sets it for every other cell, and
    /// SetVisible needs it for Solid and Bridge tiles.
    /// </summary>
    public int _tileGroupIdx = -1;
    public int _x;
    public int _y;

    Transform _tr;
    SpriteAni _spriteAni;

    /// <summary>
    /// Value of Map._frameCnt when _touchMonsterList was last reset.
    /// </summary>
    int _touchMonsterDataFrameCnt;
    List<Character> _touchMonsterList = new List<Character>();

    /// <summary>
    /// The first letter of the description picks the type: none gives Empty, "p" Bridge, "j" Jump,
    /// "h" HeroSpawn, "s" Empty, and any other letter (such as the "a", "b" and "c" TileGroup
    /// draws) gives Solid.
    /// </summary>
    public Tile(string tileDesc, int x, int y)
    {
        _tileDesc = tileDesc;
        _tileShowingType = string.Empty;
        if (_tileDesc.Length > 0)
        {
            _tileShowingType = _tileDesc.Substring(0, 1);
        }

        switch (_tileShowingType)
        {
            case "":
                _type = Type.Empty;
                break;
            
            case "p":
                _type = Type.Bridge;
                break;

            case "j":
                _type = Type.Jump;
                break;
                
            case "h":
                _type = Type.HeroSpawn;
                break;
            
            case "s":
                _type = Type.Empty;
                break;

            default:
                _type = Type.Solid;
                break;
        }

        _x = x;
        _y = y;
    }

    /// <summary>
    /// Jump tiles count as open space just like empty ones.
    /// </summary>
    public static bool IsOpenSpace(Type tileType)
    {
        return (tileType == Type.Empty || tileType == Type.Jump);
    }

    public void Init()
    {

    }

    public void Uninit()
    {
        SetVisible(false);
    }

    public void Update()
    {
        if (_spriteAni != null)
        {
            _spriteAni.Update();
        }
    }

    /// <summary>
    /// When the map's frame stamp has moved on, the list is cleared before adding, so it only ever
    /// holds this frame's monsters without a separate reset pass. The tile is added to the map's
    /// touched-tile list only once per list.
    /// </summary>
    public void AddTouchMonster(Character monster)
    {
        Util.Assert(monster.IsMonster());

        if (_touchMonsterDataFrameCnt != MainFrame._battleObjMgr._map._frameCnt)
        {
            _touchMonsterList.Clear();
            _touchMonsterDataFrameCnt = MainFrame._battleObjMgr._map._frameCnt;
        }

        _touchMonsterList.Add(monster);

        if (!MainFrame._battleObjMgr._map._touchCharacterTileList.Contains(this))
        {
            MainFrame._battleObjMgr._map._touchCharacterTileList.Add(this);
        }
    }

    /// <summary>
    /// Applies the same frame check, so a tile no monster touched this frame returns an empty list.
    /// The tile's own list is returned, not a copy.
    /// </summary>
    public List<Character> GetTouchMonsterList()
    {
        if (_touchMonsterDataFrameCnt != MainFrame._battleObjMgr._map._frameCnt)
        {
            _touchMonsterList.Clear();
            _touchMonsterDataFrameCnt = MainFrame._battleObjMgr._map._frameCnt;
        }

        return _touchMonsterList;
    }

    /// <summary>
    /// Showing asserts the tile is not already shown, and only Solid, Bridge and Jump tiles get a
    /// sprite. Hiding releases whatever exists and does nothing for parts already gone, so Uninit
    /// may call it on tiles never shown.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (visible)
        {
            Util.Assert(_tr == null);
            Util.Assert(_spriteAni == null);

            if (_type == Type.Solid || _type == Type.Bridge || _type == Type.Jump)
            {
                _tr = MainFrame._spriteObjPool.Acquire("Tile", _type == Type.Jump ? GameObjDepth._mapJump : GameObjDepth._mapTile);

                UISprite sprite = _tr.GetComponent<UISprite>();
                sprite.width = 152;
                sprite.height = 152;

                switch (_type)
                {
                    case Type.Solid:
                    case Type.Bridge:
                        {
                            TileGroup tileGroup = MainFrame._battleObjMgr._map._tileGroupList[_tileGroupIdx];
                            string tileSpriteCode = tileGroup.GetTileSpriteCode(_tileShowingType, new Vector2i(_x, _y));
                            // The tile_set table value is "atlasName,spriteName", looked up under
                            // the code that the tile's group picks from its place in the group.
                            string tileSprite = Db.GetStr(Table.Name.tile_set, MainFrame._battleObjMgr._map._tileSetId, tileSpriteCode);

                            string[] tileSpriteSplitStrs = tileSprite.Split(',');
                            sprite.atlas = MainFrame._resMgr.GetUIAtlas(tileSpriteSplitStrs[0]);
                            sprite.spriteName = tileSpriteSplitStrs[1];

                            _tr.localPosition = GetLocalPos();
                        }
                        break;

                    case Type.Jump:
                        _spriteAni = new SpriteAni();
                        _spriteAni.Init(sprite, MainFrame._aniInfoMgr.GetAniInfo("MiscObj", "JumpMushroom"));
                        _spriteAni.Activate(0, true);

                        // The jump animation is drawn 50 units below the tile's position.
                        _tr.localPosition = GetLocalPos() - new Vector3(0, 50, 0);
                        break;

                    default:
                        Util.Assert(false);
                        break;
                }
            }
        }
        else
        {
            if (_spriteAni != null)
            {
                _spriteAni.Deactivate();
                _spriteAni.Uninit();
                _spriteAni = null;
            }

            if (_tr != null)
            {
                MainFrame._spriteObjPool.Release(_tr);
                _tr = null;
            }
        }
    }

    /// <summary>
    /// Edges in local units: a tile at x = 3 spans 3 * tileSize to 4 * tileSize. Down and Up use y
    /// the same way since y grows upward.
    /// </summary>
    public float GetBound(Dir dir)
    {
        float bound = 0;

        switch (dir)
        {
            case Dir.Left:
                bound = _x * GameConst.tileSize;
                break;

            case Dir.Right:
                bound = _x * GameConst.tileSize + GameConst.tileSize;
                break;

            case Dir.Down:
                bound = _y * GameConst.tileSize;
                break;

            case Dir.Up:
                bound = _y * GameConst.tileSize + GameConst.tileSize;
                break;

            default:
                Util.Assert(false);
                break;
        }

        return bound;
    }

    public Vector3 GetLocalPos(bool isTileBottomPos = false)
    {
        return Util.TilePos2LocalPos(_x, _y, isTileBottomPos);
    }

    /// <summary>
    /// The half screen sizes use integer division and the test is inclusive: with 15 columns the
    /// half is 7, so a difference of 7 is inside and 8 is outside.
    /// </summary>
    public static bool IsInBattleScreen(Vector2i objTilePos, Vector2i btCamTilePos)
    {
        if (Mathf.Abs(objTilePos.x - btCamTilePos.x) > Config._battleScreenHorTileCnt / 2)
        {
            return false;
        }

        if (Mathf.Abs(objTilePos.y - btCamTilePos.y) > Config._battleScreenVerTileCnt / 2)
        {
            return false;
        }

        return true;
    }

    public bool IsInBattleScreen(Vector2i btCamTilePos)
    {
        return IsInBattleScreen(new Vector2i(_x, _y), btCamTilePos);
    }
}
