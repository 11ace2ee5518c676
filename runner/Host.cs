using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// Plays Unity's part for the scene object: makes the root object with MainFrame and the scene's
/// other components, runs the engine stand-in's frame loop, and carries a player's taps, touches
/// and keys to the game. The runner and the tests drive the game through this one class.
/// </summary>
public class Host
{
    public const int FramesPerSecond = 30;

    int _shownAssertFailedCnt;
    int _shownExceptionCnt;

    /// <summary>
    /// Frames keep pace with the wall clock, as on a phone, so the game's per-second refresh (it
    /// follows the UTC clock) keeps step with game time. Tests run frames as fast as they can.
    /// </summary>
    public bool RealTime;

    public bool IsQuit => Application.isQuitRequested;

    /// <summary>
    /// A fresh scene with the scene object on it; MainFrame.Start runs in the first frame.
    /// </summary>
    public void Start()
    {
        Engine.Reset();
        MainFrame._assertFailedCnt = 0;
        MainFrame._exceptionCnt = 0;
        _shownAssertFailedCnt = 0;
        _shownExceptionCnt = 0;

        var sceneGo = new GameObject("Main");
        sceneGo.AddComponent<MainFrame>();
        sceneGo.AddComponent<GPGSMgr>();
        sceneGo.AddComponent<UnityIAP>();
    }

    public void Wait(float seconds)
    {
        RunFrames(ToFrames(seconds));
    }

    void RunFrames(int frames)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < frames && !IsQuit; i++)
            Step(clock, i);
    }

    void Step(System.Diagnostics.Stopwatch clock, int frame)
    {
        if (RealTime)
        {
            int ahead = (int)(frame * 1000 / FramesPerSecond - clock.ElapsedMilliseconds);
            if (ahead > 0)
                System.Threading.Thread.Sleep(ahead);
        }
        Engine.Step();
    }

    static int ToFrames(float seconds)
    {
        return Math.Max(1, (int)Math.Round(seconds * FramesPerSecond));
    }

    /// <summary>
    /// A tap on the button at that path under UI Root, as NGUI delivers it: only on a node active
    /// in the hierarchy whose UIButton, if it has one, is enabled. Returns whether it was delivered.
    /// </summary>
    public bool Click(string path)
    {
        Transform tr = Resolve(path, true);
        if (tr == null || !tr.gameObject.activeInHierarchy)
            return false;

        UIButton button;
        if (tr.gameObject.TryGetComponent(out button) && !button.enabled)
            return false;

        MainFrame._self.OnClick(tr);
        return true;
    }

    /// <summary>
    /// A finger held on the node for the given time: Began, then Stationary, then Ended on release.
    /// The finger rests on the node's touch area (its BoxCollider) or on the node itself.
    /// </summary>
    public bool Touch(string path, float seconds = 0f)
    {
        Transform tr = Resolve(path, false);
        if (tr == null)
            return false;

        BoxCollider col;
        Vector3 point = tr.gameObject.TryGetComponent(out col) ? col.worldCenter : tr.position;
        int frames = seconds > 0f ? ToFrames(seconds) : 1;
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < frames && !IsQuit; i++)
        {
            Input.SetTouch(point, i == 0 ? TouchPhase.Began : TouchPhase.Stationary);
            Step(clock, i);
        }
        Input.SetTouch(point, TouchPhase.Ended);
        RunFrames(1);
        Input.ClearTouches();
        return true;
    }

    /// <summary>
    /// A key held for the given time (default one frame), then a frame with it released.
    /// </summary>
    public void Key(KeyCode key, float seconds = 0f)
    {
        Input.SetKey(key, true);
        RunFrames(seconds > 0f ? ToFrames(seconds) : 1);
        Input.SetKey(key, false);
        RunFrames(1);
    }

    /// <summary>
    /// Finds a node under UI Root. "name[k]" picks the k-th child of that name. Find makes a
    /// missing node as the scene would hold it, unless the lookup must not make anything.
    /// </summary>
    public Transform Resolve(string path, bool makeMissing)
    {
        Transform tr = GameObject.Find("UI Root").transform;
        foreach (string segment in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            int open = segment.IndexOf('[');
            if (open < 0)
            {
                tr = makeMissing ? tr.Find(segment) : tr.TryFind(segment);
            }
            else
            {
                string name = segment.Substring(0, open);
                int k = int.Parse(segment.Substring(open + 1).TrimEnd(']'), CultureInfo.InvariantCulture);
                Transform found = null;
                for (int i = 0; i < tr.childCount && found == null; i++)
                {
                    if (tr.GetChild(i).name == name && k-- == 0)
                        found = tr.GetChild(i);
                }
                tr = found;
            }

            if (tr == null)
                return null;
        }
        return tr;
    }

    /// <summary>
    /// The stand-in screen: the active nodes under the path, indented, with each label's text and
    /// the buttons that are disabled.
    /// </summary>
    public string Show(string path = "")
    {
        Transform tr = Resolve(path, false);
        if (tr == null)
            return path + " (missing)\n";

        var sb = new StringBuilder();
        if (!tr.gameObject.activeInHierarchy)
            sb.Append(path).Append(" (inactive)\n");
        ShowNode(tr, 0, sb);
        return sb.ToString();
    }

    static void ShowNode(Transform tr, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(tr.name);

        UILabel label;
        if (tr.gameObject.TryGetComponent(out label))
            sb.Append(" \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');

        UIButton button;
        if (tr.gameObject.TryGetComponent(out button) && !button.enabled)
            sb.Append(" [disabled]");
        sb.Append('\n');

        for (int i = 0; i < tr.childCount; i++)
        {
            Transform child = tr.GetChild(i);
            if (child.gameObject.activeSelf)
                ShowNode(child, depth + 1, sb);
        }
    }

    /// <summary>
    /// The game's own error counters, when they changed since the last call; else null.
    /// </summary>
    public string TakeErrorCounters()
    {
        if (MainFrame._assertFailedCnt == _shownAssertFailedCnt && MainFrame._exceptionCnt == _shownExceptionCnt)
            return null;

        _shownAssertFailedCnt = MainFrame._assertFailedCnt;
        _shownExceptionCnt = MainFrame._exceptionCnt;
        return string.Format("errors: asserts failed {0}, exceptions {1}", _shownAssertFailedCnt, _shownExceptionCnt);
    }
}
