/*
 * Shows a damage number on a UILabel. SetDamage sets the number, the colour, a draw depth and a
 * font size scaled by damage. Each AccumulateDamage call raises the hit count, which Update counts
 * up toward over part of the parent's active time and shows as a superscript "x N" suffix. Depth
 * comes from a shared static counter, so each new label draws above earlier ones until
 * ResetDamageTextDepth restores the base.
 */
using UnityEngine;

// <summary>
// ダメージテキスト.
// </summary>
public class DamageText : MonoBehaviour
{
    public static int s_damageTextDepth = GameObjDepth._damageText;

    private UILabel _uiLabel = null;

    public int  _damage = 0;
    public bool _isCritical = false;

    private int _cnt = 0;
    private int _curCnt = 0;

    private float _beginTime;
    private float _finalTime;
    private float _transDur;

    void Start()
    {

    }

    void Update()
    {
        // 数値遷移さしたい.
        if ( _curCnt == _cnt ) {
            return;
        }

        // Scales the elapsed fraction by the target count; for example, with _cnt 4 and 0.3 s of a
        // 0.6 s transition gone, this gives 2. The clamp keeps the value between 1 and _cnt once
        // time passes _transDur.
        int newCurCnt = (int)( _cnt * ( ( Time.time - _beginTime ) / _transDur ) );
        newCurCnt = Util.MinMax( 1, newCurCnt, _cnt );
        if ( newCurCnt != _curCnt ) {
            _curCnt = newCurCnt;
            RefreshLabel();
        }
    }

    // <summary>
    // DamageText用Depthのリセット.
    // </summary>
    public static void ResetDamageTextDepth()
    {
        s_damageTextDepth = GameObjDepth._damageText;
    }

    // <summary>
    // ダメージ設定.
    // </summary>
    public void SetDamage( int damage, bool isCritical )
    {
        if ( _uiLabel == null ) {
            _uiLabel = GetComponent<UILabel>();
        }

        _damage     = damage;
        _isCritical = isCritical;
        _cnt        = 1;
        _curCnt     = 1;

        // ダメージ遷移する時間を短めにしてみたい.
        _transDur   = transform.parent.GetComponent<Deactivator>()._activeDur * 0.6f;
        _beginTime  = Time.time;
        _finalTime  = _beginTime + _transDur;

        _uiLabel.color = _isCritical ? Color.yellow : Color.white;

        // The post-increment gives each call the next depth value.
        _uiLabel.depth = s_damageTextDepth++;

        // Damage of 1010 gives coef 0.5 and a size of 72 + 64 = 136. Damage of 20 or less clamps
        // to 72, and 2000 or more clamps to 200.
        float coef = ( _damage - 20.0f ) / ( 2000.0f - 20.0f ); // 値を0.0-1.0に線形マッピング.
        coef = Util.MinMax( 0.0f, coef, 1.0f );
        float newFontSize = 72.0f + 128.0f * coef;

        int newFontSize_Int = (int)newFontSize; // (int)にしてfontSize変更しないと描画がバグる？未調査...
        _uiLabel.fontSize = newFontSize_Int;

        RefreshLabel();
    }

    // <summary>
    // ダメージ加算.
    // </summary>
    public void AccumulateDamage()
    {
        _cnt++;
    }

    private void RefreshLabel()
    {
        string cntStr = _curCnt > 1 ? string.Format( "[cc][sup] x{0}[/sup]", _curCnt ) : string.Empty;
        _uiLabel.text = string.Format( "{0}{1}", _damage, cntStr );
    }
}
