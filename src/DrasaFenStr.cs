/*
 * Fills the UILabel on this object with the text for _strId from the str table in the user's
 * language, plus an optional per-language font size. This happens whenever the object is enabled
 * or the id changes, and only once Db reports it is loaded.
 */
using UnityEngine;

// <summary>
// Brick-Eye用の文字列.
// </summary>
public class DrasaFenStr : MonoBehaviour
{
    // 文字列ID.
    public string _strId = string.Empty;

    void Start()
    {

    }

    void OnEnable()
    {
        RefreshLabel();
    }

    // <summary>
    // 文字列ID変更.
    // </summary>
    public void SetStrId( string newStrId )
    {
        _strId = newStrId;
        RefreshLabel();
    }

    private void RefreshLabel()
    {
        if ( !Db.IsLoaded() ) {
            return;
        }

        UILabel uiLabel = GetComponent<UILabel>();
        if ( uiLabel != null && Db.IsExist( Table.Name.str, _strId ) ) {
            uiLabel.text = Db.GetStr( Table.Name.str, _strId, "str_" + MainFrame._userData._languageCode );

            int fontSize = Db.GetInt( Table.Name.str, _strId, "fontsize_" + MainFrame._userData._languageCode );
            // A size of 0 or less keeps the label's current font size.
            if ( fontSize > 0 ) {
                uiLabel.fontSize = fontSize;
            }
        }
        else {
            Util.Assert( false );
        }
    }

    void Update()
    {

    }
}
