/*
 * Loads the tab-separated "AniInfo" text resource into sprite animation definitions, grouped first
 * by object name and then by animation name. The first row must be the fixed nine-column header.
 * Every later row becomes one AniInfo: a list of sprite name and frame-weight pairs plus optional
 * start and end values for size, scale, rotation and color. After all rows are parsed, each
 * AniInfo's Init totals its frame weights so GetSpriteDur can split the total duration. Lookups by
 * object and animation name assert when a name is unknown.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Holds every animation of one object, keyed by animation name.
/// </summary>
public class AniInfos
{
    public string _objectName = string.Empty;
    public Dictionary<string, AniInfo> _aniInfoDict = new Dictionary<string, AniInfo>();
}

public class AniInfo {
    public string _aniName = string.Empty;
    public string _atlas = string.Empty;
    public float _totalDur;
    /// <summary>
    /// Parallel to _sourceFrames: entry i of each list describes the same sprite, and Init asserts
    /// that the two counts are equal.
    /// </summary>
    public List<string> _sprites = new List<string>();
    public List<int> _sourceFrames = new List<int>();
    /// <summary>
    /// Stays null when the table cell has no comma. Otherwise it holds a start value and an end
    /// value that SpriteAni interpolates between.
    /// </summary>
    public int[] _size;
    public float[] _scale;
    public int[] _rot;
    /// <summary>
    /// Null, one color (fixed for the whole animation) or two colors (start and end, interpolated).
    /// </summary>
    public Color[] _color;
    /// <summary>
    /// Sum of _sourceFrames, set by Init. GetSpriteDur divides by it, so Init must run after the
    /// lists are filled.
    /// </summary>
    private int _totalFrame;

    public void Init ()
    {
        Util.Assert (_sprites.Count == _sourceFrames.Count);

        // Total frame
        _totalFrame = 0;
        for (int sprIdx = 0; sprIdx < _sourceFrames.Count; sprIdx++) {
            _totalFrame += _sourceFrames [sprIdx];
        }
    }

    /// <summary>
    /// Gives each sprite a share of _totalDur in proportion to its frame weight. For example, with
    /// _totalDur 1.0 and weights [2, 6], _totalFrame is 8, so sprite 0 gets 0.25 s and sprite 1
    /// gets 0.75 s.
    /// </summary>
    public float GetSpriteDur (int spriteIdx)
    {
        float dur = _totalDur * ((float)_sourceFrames [spriteIdx] / (float)_totalFrame);
        return dur;
    }

    public float GetTotalDur ()
    {
        return _totalDur;
    }
}

public class AniInfoMgr
{
    public AniInfoMgr ()
    {
    }

    // private data
    private Dictionary<string, AniInfos> _aniInfosDict = new Dictionary<string, AniInfos> ();

    public void Init ()
    {
        TextAsset aniInfoCsv = Resources.Load ("AniInfo") as TextAsset;
        Util.Assert (aniInfoCsv != null);
        // Rows are split on '\n'. The '\r' of CRLF line endings is stripped from each row before
        // splitting on tabs.
        string[] rcs = aniInfoCsv.text.Split ('\n');

        for (int rowIdx = 0; rowIdx < rcs.Length; rowIdx++) {
            string rowData = rcs [rowIdx];
            rowData = rowData.Replace ("\r", string.Empty);
            string[] rs = rowData.Split ('\t');

            // The header must have exactly these nine column names in this order. The data rows
            // are read by position, using these indices.
            if (rowIdx == 0) {
                Util.Assert (rs.Length == 9);
                Util.Assert (rs [0] == "object");
                Util.Assert (rs [1] == "atlas");
                Util.Assert (rs [2] == "ani_name");
                Util.Assert (rs [3] == "dur");
                Util.Assert (rs [4] == "sprite_frame_list");
                Util.Assert (rs [5] == "size");
                Util.Assert (rs [6] == "scale");
                Util.Assert (rs [7] == "rot");
                Util.Assert (rs [8] == "color");
            } else {
                // A row with fewer than nine cells is accepted only as the last row, such as the
                // empty row left by a trailing newline.
                if (rs.Length < 9) {
                    Util.Assert (rowIdx == rcs.Length - 1);
                    continue;
                }

                // Store data
                {
                    // objectName
                    string objectName = rs [0];
                    // The first row seen for an object creates its group. Later rows with the same
                    // object name add to that group.
                    if (!_aniInfosDict.ContainsKey (objectName)) {
                        AniInfos aniInfos = new AniInfos ();
                        aniInfos._objectName = objectName;
                        _aniInfosDict.Add (objectName, aniInfos);
                    }

                    AniInfos tmpAniInfos = _aniInfosDict [objectName];

                    // aniName
                    string aniName = rs [2];
                    // Animation names must be unique within one object. Dictionary.Add below
                    // throws ArgumentException on a duplicate key.
                    Util.Assert (!tmpAniInfos._aniInfoDict.ContainsKey (aniName));

                    AniInfo aniInfo = new AniInfo ();
                    aniInfo._aniName = aniName;
                    tmpAniInfos._aniInfoDict.Add (aniName, aniInfo);


                    // atlas
                    aniInfo._atlas = rs [1];
                    // dur
                    aniInfo._totalDur = float.Parse (rs [3], CultureInfo.InvariantCulture);

                    // sprite_frame_list
                    string[] spr_srcframes = rs [4].Split (',');
                    // The cell alternates sprite name and frame weight. For example, "a,2,b,6"
                    // gives sprites [a, b] and weights [2, 6]. Each loop pass consumes two
                    // entries, hence the even-count check.
                    Util.Assert (spr_srcframes.Length % 2 == 0);
                    for (int spr_srcframeIdx = 0; spr_srcframeIdx < spr_srcframes.Length; ) {
                        aniInfo._sprites.Add (spr_srcframes [spr_srcframeIdx++]);
                        aniInfo._sourceFrames.Add (int.Parse (spr_srcframes [spr_srcframeIdx++]));
                    }

                    // size
                    string[] tmpSize = rs [5].Split (',');
                    // A cell without a comma is ignored and leaves the field null. Only a
                    // two-value cell turns on interpolation.
                    if (tmpSize.Length == 2) {
                        aniInfo._size = new int[2];
                        aniInfo._size [0] = int.Parse (tmpSize [0]);
                        aniInfo._size [1] = int.Parse (tmpSize [1]);
                    } else {
                        Util.Assert (tmpSize.Length == 1);
                    }

                    // scale
                    string[] tmpScale = rs [6].Split (',');
                    if (tmpScale.Length == 2) {
                        aniInfo._scale = new float[2];
                        aniInfo._scale [0] = float.Parse (tmpScale [0], CultureInfo.InvariantCulture);
                        aniInfo._scale [1] = float.Parse (tmpScale [1], CultureInfo.InvariantCulture);
                    } else {
                        Util.Assert (tmpScale.Length == 1);
                    }

                    // rot
                    string[] tmpRot = rs [7].Split (',');
                    if (tmpRot.Length == 2) {
                        aniInfo._rot = new int[2];
                        aniInfo._rot [0] = int.Parse (tmpRot [0]);
                        aniInfo._rot [1] = int.Parse (tmpRot [1]);
                    } else {
                        Util.Assert (tmpRot.Length == 1);
                    }

                    // color
                    string[] tmpColor = rs [8].Split (',');
                    // Four floats give one RGBA color. Eight give a start color and an end color.
                    if (tmpColor.Length == 4) {
                        aniInfo._color = new Color[1];
                        aniInfo._color [0] = new Color (float.Parse (tmpColor [0], CultureInfo.InvariantCulture), float.Parse (tmpColor [1], CultureInfo.InvariantCulture), float.Parse (tmpColor [2], CultureInfo.InvariantCulture), float.Parse (tmpColor [3], CultureInfo.InvariantCulture));
                    } else if (tmpColor.Length == 8) {
                        aniInfo._color = new Color[2];
                        aniInfo._color [0] = new Color (float.Parse (tmpColor [0], CultureInfo.InvariantCulture), float.Parse (tmpColor [1], CultureInfo.InvariantCulture), float.Parse (tmpColor [2], CultureInfo.InvariantCulture), float.Parse (tmpColor [3], CultureInfo.InvariantCulture));
                        aniInfo._color [1] = new Color (float.Parse (tmpColor [4], CultureInfo.InvariantCulture), float.Parse (tmpColor [5], CultureInfo.InvariantCulture), float.Parse (tmpColor [6], CultureInfo.InvariantCulture), float.Parse (tmpColor [7], CultureInfo.InvariantCulture));
                    } else {
                        Util.Assert (tmpColor.Length == 1);
                    }
                }
            }
        }

        // Initialize again
        foreach (AniInfos aniInfos in _aniInfosDict.Values) {
            foreach (AniInfo aniInfo in aniInfos._aniInfoDict.Values) {
                aniInfo.Init ();
            }
        }
    }

    /// <summary>
    /// Asserts and returns null for an unknown object name.
    /// </summary>
    public AniInfos GetAniInfos (string objectName)
    {
        if (_aniInfosDict.ContainsKey (objectName)) {
            return _aniInfosDict [objectName];
        }
        Util.Assert (false, string.Format ("Invalid objectName. objectName({0})", objectName));
        return null;
    }

    public AniInfo GetAniInfo (string objectName, string aniName)
    {
        // For an unknown objectName, GetAniInfos returns null, and the dictionary access below
        // then throws NullReferenceException.
        var aniInfos = GetAniInfos (objectName);
        if (aniInfos._aniInfoDict.ContainsKey (aniName)) {
            return aniInfos._aniInfoDict [aniName];
        }
        Util.Assert (false, string.Format ("Invalid aniName. objectName({0}), aniName({1})", objectName, aniName));
        return null;
    }
}
