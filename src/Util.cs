/*
 * Static helpers shared across the game. They cover assertion reporting through MainFrame, random
 * numbers and clamping, and NGUI setup such as event wiring, enabling, depth and resizing. Other
 * helpers hit-test touch and mouse input with a ray from MainFrame's UI camera, and convert
 * between tile indices and local positions using GameConst.tileSize. The rest handle 2D collider
 * overlap and distance, time-string formatting, and the fixed-step jump math built on GameConst.g
 * and GameConst.demoDeltaTime.
 */
using UnityEngine;
using System.Collections.Generic;

using g3;

public class Util
{
    public Util() { }

    /// <summary>
    /// Does not throw or halt: a failure logs the message, increments MainFrame's counter and
    /// refreshes its label, then the caller keeps running, so callers that must bail out return on
    /// their own.
    /// </summary>
    public static void Assert(bool statement, string errorMsg = "Assert failed.")
    {
        if (statement == false)
        {
            Debug.LogError(errorMsg);
            MainFrame._assertFailedCnt++;
            MainFrame.RefreshErrorCntLabel();
        }
    }

    // return a random integer number between min [inclusive] and max [inclusive]
    public static int RandomIntMaxInclusive(int min, int max)
    {
        // Unity's integer Range excludes max, so adding 1 makes it inclusive; (1, 6) calls
        // Range(1, 7) and yields 1 through 6.
        return (Random.Range(min, max + 1));
    }

    // return a random integer number between min [inclusive] and max [exclusive]
    public static int RandomIntMaxExclusive(int min, int max)
    {
        return (Random.Range(min, max));
    }

    public static float RandomFloat(float min, float max)
    {
        return (Random.Range(min, max));
    }

    public static int MinMax(int min, int v, int max)
    {
        // Clamps v into [min, max]; MinMax(0, 15, 10) gives 10, and if min exceeds max, the result
        // is min.
        return Mathf.Max(min, Mathf.Min(v, max));
    }

    public static float MinMax(float min, float v, float max)
    {
        return Mathf.Max(min, Mathf.Min(v, max));
    }

    public static Vector3 MinMax(Vector3 min, Vector3 v, Vector3 max)
    {
        return new Vector3(MinMax(min.x, v.x, max.x), MinMax(min.y, v.y, max.y), MinMax(min.z, v.z, max.z));
    }

    public static bool IsCollision(BoxCollider2D a, BoxCollider2D b)
    {
        return a.bounds.Intersects(b.bounds);
    }

    /// <summary>
    /// Created on first access, then the same list instance is returned every time, so a caller
    /// that edits it changes it for all callers.
    /// </summary>
    static List<Vector2i> s_quadDirs = null;
    public static List<Vector2i> _quadDirs
    {
        get
        {
            if (s_quadDirs == null)
            {
                s_quadDirs = new List<Vector2i>();
                s_quadDirs.Add(new Vector2i(-1, 0));
                s_quadDirs.Add(new Vector2i(1, 0));
                s_quadDirs.Add(new Vector2i(0, -1));
                s_quadDirs.Add(new Vector2i(0, 1));
            }
            return s_quadDirs;
        }
    }

    public static float GetDegreeAngle(Vector3 paramV1, Vector3 paramV2)
    {
        // Copies into g3 vectors to use AngleD, so the result is in degrees.
        Vector3f v1 = new Vector3f(paramV1.x, paramV1.y, paramV1.z);
        Vector3f v2 = new Vector3f(paramV2.x, paramV2.y, paramV2.z);
        return v1.AngleD(v2);
    }

    public static float GetJumpToLandingDur(float jumpVelocity)
    {
        // GameConst.g is subtracted from velocity once per step, so velocity / g counts the steps
        // to the apex; doubling and multiplying by the step time gives up plus down, e.g. velocity
        // 20 and g 2 give 20 * demoDeltaTime.
        float jumpHeight = jumpVelocity / GameConst.g;
        float landingTime = jumpHeight * GameConst.demoDeltaTime * 2;
        return landingTime;
    }

    public static float CalcJumpHeight(float initialJumpVelocity)
    {
        float v = initialJumpVelocity;
        float h = 0.0f;
        // Steps the jump until velocity is no longer positive; velocity 5 and g 2 add 5, 3 and 1
        // times demoDeltaTime, while zero or negative velocity returns 0.
        while (v > 0)
        {
            h += v * GameConst.demoDeltaTime;
            v -= GameConst.g;
        }
        return h;
    }

    /// <summary>
    /// Recurses through the whole subtree, wiring each button click to MainFrame's OnClick with the
    /// button's own transform as parameter 0, so one handler can tell which widget fired.
    /// </summary>
    public static void RegisterUiEventHandler(Transform uiTr)
    {
        // 특정 UI에 Param을 확실하게 가지고 있기 위해 tr 정보를 param으로 넘겨주고, 리턴해줄 Param index는 0으로 맞췄다.
        UIButton button = uiTr.GetComponent<UIButton>();
        if (button != null)
        {
            EventDelegate OnClickAction = new EventDelegate(MainFrame._self, "OnClick");
            OnClickAction.parameters[0].value = uiTr;
            // Set replaces any delegates already on onClick, so registering the same tree twice
            // does not double the calls.
            EventDelegate.Set(button.onClick, OnClickAction);

            // prevent color and sprite changing
            button.hover = button.defaultColor;
            // Hover and pressed states reuse the normal look, so pressing gives no visual change;
            // disabled keeps the normal sprite with a grey tint.
            button.hoverSprite = button.normalSprite;
            button.hoverSprite2D = button.normalSprite2D;
            button.pressed = button.defaultColor;
            button.pressedSprite = button.normalSprite;
            button.pressedSprite2D = button.normalSprite2D;

            button.disabledColor = new Color(150.0f / 255.0f, 150.0f / 255.0f, 150.0f / 255.0f, 1.0f);
            button.disabledSprite = button.normalSprite;
            button.disabledSprite2D = button.normalSprite2D;

            // Remove sfx playing default
            UIPlaySound playSoundComp = uiTr.GetComponent<UIPlaySound>();
            if (playSoundComp != null)
                playSoundComp.enabled = false;
        }

        // UISlider
        UISlider slider = uiTr.GetComponent<UISlider>();
        if (slider != null)
        {
            EventDelegate OnChangeAction = new EventDelegate(MainFrame._self, "OnChange_ProgressBar");
            OnChangeAction.parameters[0].value = uiTr;
            // Slider changes go to OnChange_ProgressBar, again with the slider's transform as the
            // first parameter.
            EventDelegate.Set(slider.onChange, OnChangeAction);
        }

        for (int i = 0; i < uiTr.childCount; i++)
        {
            RegisterUiEventHandler(uiTr.GetChild(i));
        }
    }

    public static void SetUIButtonEnabled(Transform buttonTr, bool enabled)
    {
        // Expects a UIButton on this transform and uses it without a null check.
        UIButton uibutton = buttonTr.GetComponent<UIButton>();

        // disable eventhandler from child event. ex) auto localized delegate etc.
        uibutton.tweenTarget = null;

        // set uibutton enabled
        uibutton.enabled = enabled;



        // change alpha value of sprite
        UISprite uisprite = buttonTr.GetComponent<UISprite>();
        if (uisprite != null)
        {
            Color c = uisprite.color;
            // The dim alpha is applied to the button's own sprite or, when it has none, to sprites
            // on its direct children only, not deeper descendants.
            c.a = enabled ? 1.0f : 0.39215686274509803921568627450980f;
            uisprite.color = c;
        }
        else
        {
            // change alpha value of child sprite
            for (int i = 0; i < buttonTr.childCount; i++)
            {
                UISprite childUiSprite = buttonTr.GetChild(i).GetComponent<UISprite>();
                if (childUiSprite != null)
                {
                    Color c = childUiSprite.color;
                    c.a = enabled ? 1.0f : 0.39215686274509803921568627450980f;
                    childUiSprite.color = c;
                }
            }

        }
    }

    public static void ApplyBaseDepth(Transform tr, int baseDepth)
    {
        UIWidget uiWidget = tr.GetComponent<UIWidget>();
        if (uiWidget != null)
        {
            // Adds the offset to every widget in the subtree, so calling this twice on the same
            // tree adds it twice.
            uiWidget.depth += baseDepth;
        }

        for (int i = 0; i < tr.childCount; i++)
        {
            ApplyBaseDepth(tr.GetChild(i), baseDepth);
        }
    }

    // check touch or mouse for NGUI and "NGUI touch Raycast trigger"
    public static bool IsTouching(BoxCollider boxCollider)
    {
        // An inactive collider never counts as touched, even if a ray would hit it.
        if (!boxCollider.gameObject.activeInHierarchy)
            return false;

        // "touchCount + 1" means touch first, mouse second.
        for (int i = 0; i <= Input.touchCount; i++)
        {
            Vector3 screenPoint = Vector3.zero;

            // 1. Touch
            if (i < Input.touchCount)
            {
                screenPoint = Input.GetTouch(i).position;
            }
            // 2-1. Mouse on desktop
            else if (i == Input.touchCount && SystemInfo.deviceType == DeviceType.Desktop)
            {
                // On desktop, the mouse counts only while the left button is held; on other
                // devices the extra pass is skipped.
                if (!Input.GetMouseButton(0))
                    continue;

                screenPoint = Input.mousePosition;
            }
            // 2-2. Mouse on android
            else
            {
                // nop
                continue;
            }

            if (IsTouching(boxCollider, screenPoint))
                return true;
        }

        return false;
    }

    public static bool IsTouching(BoxCollider boxCollider, Vector3 screenPoint)
    {
        // Rays are cast from the UI camera, so the collider must sit in that camera's view, and
        // hit distance is unlimited.
        Ray ray = MainFrame._uiCamera.ScreenPointToRay(screenPoint);
        RaycastHit rayHit;
        if (boxCollider.Raycast(ray, out rayHit, float.MaxValue))
        {
            return true;
        }

        return false;
    }

    public static int GetTileIdx(float localPos)
    {
        // The cast truncates toward zero: with a tile size of 100, 250 gives 2, but -50 also gives
        // 0.
        return (int) (localPos / GameConst.tileSize);
    }

    public static Vector2i LocalPos2TilePos(Vector3 localPos)
    {
        Vector2i tilePos = new Vector2i
            (
                GetTileIdx(localPos.x),
                GetTileIdx(localPos.y)
            );
        return tilePos;
    }

    public static Vector3 TilePos2LocalPos(int x, int y, bool isTileBottomPos = false)
    {
        // x is the tile's horizontal centre and y is its bottom edge or its centre; with a tile
        // size of 100, tile (2, 3) gives (250, 300) or (250, 350).
        if (isTileBottomPos)
            return new Vector3(x * GameConst.tileSize + GameConst.tileSize / 2.0f, y * GameConst.tileSize, 0);
        else
            return new Vector3(x * GameConst.tileSize + GameConst.tileSize / 2.0f, y * GameConst.tileSize + GameConst.tileSize / 2.0f, 0);
    }

    public static Vector3 TilePos2LocalPos(Vector2i tilePos, bool isTileBottomPos = false)
    {
        return TilePos2LocalPos(tilePos.x, tilePos.y, isTileBottomPos);
    }

    public static void CopyUISpriteSetting(UISprite src, UISprite des, int depth = int.MinValue)
    {
        des.atlas = src.atlas;
        des.spriteName = src.spriteName;
        des.color = src.color;
        des.pivot = src.pivot;
        // Free aspect ratio stops the width and height assignments below from adjusting each
        // other; the int.MinValue default means keep the source depth.
        des.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        des.width = src.width;
        des.height = src.height;
        if (depth == int.MinValue)
            des.depth = src.depth;
        else
            des.depth = depth;
    }

    public static void CopyBoxCollider2DSetting(BoxCollider2D src, BoxCollider2D des)
    {
        des.size = src.size;
        des.offset = src.offset;
    }

    public static void ApplySize(Transform tr, float sizeMul, bool isCharRoot = true)
    {
        // Child first
        for (int i = 0; i < tr.childCount; i++)
        {
            // Children are passed false, so every descendant's local position is scaled while the
            // root stays in place, and its parts grow around it.
            ApplySize(tr.GetChild(i), sizeMul, false);
        }

        // Root
        if (!isCharRoot)
        {
            tr.localPosition *= sizeMul;
        }

        UISprite sprite = tr.GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            // Sizes are truncated to whole pixels; a width of 25 at 1.5 becomes 37.
            sprite.width = (int) (sprite.width * sizeMul);
            sprite.height = (int) (sprite.height * sizeMul);
        }

        BoxCollider2D col = tr.GetComponent<BoxCollider2D>();
        if (col != null)
        {
            col.size *= sizeMul;
            col.offset *= sizeMul;
        }
    }

    public static bool Intersects(BoxCollider2D a, List<BoxCollider2D> bList)
    {
        Bounds aBounds = a.bounds;
        for (int i = 0; i < bList.Count; i++)
        {
            // Returns on the first overlap found; an empty list gives false.
            if (aBounds.Intersects(bList[i].bounds))
                return true;
        }
        return false;
    }

	public static bool Intersects(List<BoxCollider2D> aList, List<BoxCollider2D> bList)
    {
        // True if any collider in the first list overlaps any in the second; an empty first list
        // gives false.
        for (int i = 0; i < aList.Count; ++i)
        {
            if (Intersects(aList[i], bList))
            {
                return true;
            }
        }
		return false;
	}

    public static bool Intersects(Bounds a, Bounds b)
    {
        Assert(a.min.z == 0 && a.max.z == 0);
        Assert(b.min.z == 0 && b.max.z == 0);

        // Projection xy
        a.min = new Vector3(a.min.x, a.min.y, 0);
        a.max = new Vector3(a.max.x, a.max.y, 0);
        b.min = new Vector3(b.min.x, b.min.y, 0);
        b.max = new Vector3(b.max.x, b.max.y, 0);

        return a.Intersects(b);
    }

    public static bool IntersectsLocalCoord(Bounds bounds, DamageableEntity entity)
    {
        Transform tr = entity.GetTransform();
        Vector3 pos = tr.localPosition;
        Bounds tmp = new Bounds();

        List<BoxCollider2D> bodyBoxColList = entity.GetBodyBoxColList();
        for (int i = 0; i < bodyBoxColList.Count; i++)
        {
            BoxCollider2D bodyBoxCol = bodyBoxColList[i];
            // Each body box is rebuilt in local space from the entity's local position plus the
            // collider offset and size, ignoring scale and rotation, so the bounds passed in must
            // use the same local space.
            tmp.center = (Vector2)pos + bodyBoxCol.offset;
            tmp.size = bodyBoxCol.size;

            if (bounds.Intersects(tmp))
            {
                return true;
            }
        }

        return false;
    }

    public static float SqrDistance(Vector3 point, DamageableEntity entity)
    {
        // Stays at float.MaxValue if the entity has no body boxes; a point inside any box gives 0.
        float sqrDist = float.MaxValue;
        Transform tr = entity.GetTransform();
        Vector3 pos = tr.localPosition;
        Bounds tmp = new Bounds();

        List<BoxCollider2D> bodyBoxColList = entity.GetBodyBoxColList();
        for (int i = 0; i < bodyBoxColList.Count; i++)
        {
            BoxCollider2D bodyBoxCol = bodyBoxColList[i];
            tmp.center = (Vector2)pos + bodyBoxCol.offset;
            tmp.size = bodyBoxCol.size;

            float curSqrDist = tmp.SqrDistance(point);
            sqrDist = Mathf.Min(sqrDist, curSqrDist);
        }

        return sqrDist;
    }

    public static int GetUnixTime_UtcNow()
    {
        // Whole seconds since the Unix epoch, truncated by the int cast.
        return (int) System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

    public static string MakeHourMinSecStr(int sec)
    {
        // 3725 seconds gives "1:02:05"; hours are neither padded nor wrapped.
        int hour = sec / 3600;
        int minOfHour = sec % 3600 / 60;
        int secOfMin = sec % 3600 % 60;
        return string.Format("{0}:{1:00}:{2:00}", hour, minOfHour, secOfMin);
    }

    public static string MakeMinSecStr(int sec)
    {
        // 125 seconds gives "2:05".
        int min = sec / 60;
        int secOfMin = sec % 60;
        return string.Format("{0}:{1:00}", min, secOfMin);
    }

    public static string MakeMinSecCentiStr(int centiSec)
    {
        // 12345 centiseconds gives "2:03.45"; under a minute, 4567 gives "45.67" with no minutes
        // part.
        int sec = centiSec / 100;
        int min = sec / 60;
        int secOfMin = sec % 60;
        if (min > 0)
            return string.Format("{0}:{1:00}.{2:00}", min, secOfMin, centiSec % 100);
        else
            return string.Format("{0:00}.{1:00}", secOfMin, centiSec % 100);
    }

    public static void SetLocalPosX(Transform t, float x)
    {
        Vector3 v = t.localPosition;
        v.x = x;
        t.localPosition = v;
    }

    // Check jump
    public static bool IsOnSameHeightPlatform(Walker a, Walker b)
    {
        if (a == null || b == null)
        {
            Assert(false);
            return false;
        }

        // Both walkers must be on the ground in the same tile row; if either is midair, the result
        // is false.
        if (!a._isMidair && !b._isMidair)
        {
            if (a.GetTilePos().y == b.GetTilePos().y)
                return true;
        }

        return false;
    }

    /// <summary>
    /// SpeedMul은 배수이다. 2이면 두배 빨라진다는 의미로 srcDur는 절반이 되어야한다.
    /// </summary>
    public static float CalcSpeedMulAppliedDur(float srcDur, float speedMul)
    {
        // srcDur 2 at speedMul 2 gives 1; a speedMul of 0 produces infinity through float
        // division.
        return srcDur * (1.0f / speedMul);
    }

    public static string GetHierarchyPath(Transform tr)
    {
        // Builds the slash-separated path from the scene root down to this transform, e.g.
        // "Root/Panel/Button".
        if (tr.parent != null)
            return GetHierarchyPath(tr.parent) + "/" + tr.gameObject.name;
        else
            return tr.gameObject.name;
    }
}
