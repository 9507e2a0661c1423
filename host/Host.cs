// The start: does Unity's part and no more. Loads the scene (a GameObject with Main), then reads commands from
// standard input until EOF, running one frame after each: click PATH, drag FROM TO, wait SECONDS, show [PATH].
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Fixed step for every frame the host runs, so one simulated second is 30 frames.
    /// </summary>
    public const float FrameTime = 1f / 30;

    public static void Main()
    {
        // Set before the scene loads, so Main and everything it creates already see this folder
        // beside the executable.
        Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        LoadScene();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Exec(line, Console.Out);
        }
    }

    public static void LoadScene()
    {
        // The whole game is built from this one GameObject; its Main component creates everything
        // else.
        new GameObject("Main").AddComponent<global::Main>();
        EngineLoop.RunFrame(FrameTime);
    }

    // Each segment of a path names a child; NAME#N picks the Nth child of that name.
    public static Transform Find(string path)
    {
        Transform t = null;
        foreach (var part in path.Split('/'))
        {
            var name = part.Split('#');
            // The first segment searches the live roots; each later segment searches only the
            // children of the previous match.
            var children = t ? Enumerable.Range(0, t.childCount).Select(t.GetChild) : EngineLoop.Roots.Where(go => go).Select(go => go.transform);
            // The #N suffix is one-based: Panel#2 skips the first child named Panel, while no
            // suffix or #1 takes the first. Any segment without a match makes the whole lookup
            // return null.
            t = children.Where(c => c.name == name[0]).Skip(name.Length > 1 ? int.Parse(name[1]) - 1 : 0).FirstOrDefault();
            if (!t)
                return null;
        }
        return t;
    }

    public static void Exec(string line, TextWriter output)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines print nothing and run no frame.
        if (words.Length == 0)
            return;
        // Each command is echoed, so the output can be matched to its input.
        output.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "click":
                var button = Find(words[1])?.GetComponent<Button>();
                // The button must be active in the hierarchy, enabled and interactable; otherwise
                // a message is printed, and the frame below still runs.
                if (button && button.gameObject.activeInHierarchy && button.enabled && button.interactable)
                    button.onClick.Invoke();
                else
                    output.WriteLine("cannot click " + words[1]);
                break;
            case "drag":
                Drag(Find(words[1]), Find(words[2]), output);
                break;
            case "wait":
                // Runs frames until the accumulated time reaches the argument: wait 0.05 runs at
                // t=0 and t≈0.033, then stops at t≈0.067, giving 2 frames. The argument is read
                // with the invariant culture, so a dot is the decimal separator.
                for (float t = 0; t < float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture); t += FrameTime)
                    EngineLoop.RunFrame(FrameTime);
                // Uses return rather than break, so wait runs no extra frame after its loop, and
                // wait 0 runs none at all.
                return;
            case "show":
                if (words.Length > 1)
                    Show(Find(words[1]), 0, output);
                else
                    foreach (var root in EngineLoop.Roots.ToList())
                        Show(root.transform, 0, output);
                break;
            default:
                output.WriteLine("unknown command " + words[0]);
                break;
        }
        // Every other command, including failed and unknown ones, is followed by exactly one
        // frame.
        EngineLoop.RunFrame(FrameTime);
    }

    static void Drag(Transform from, Transform to, TextWriter output)
    {
        // Both ends must exist and be active in the hierarchy, or nothing is dispatched.
        if (!from || !to || !from.gameObject.activeInHierarchy || !to.gameObject.activeInHierarchy)
        {
            output.WriteLine("cannot drag");
            return;
        }
        var data = new PointerEventData { pointerDrag = from.gameObject };
        // A begin handler may clear pointerDrag to refuse the drag, as CarItemView does for cars
        // that are not standby. The drop handlers then see no source and ignore the drop.
        from.GetComponent<IBeginDragHandler>()?.OnBeginDrag(data);
        // The drop goes to the nearest object, from the target upward through its parents, that
        // handles drops, and only to that one.
        for (var t = to; t; t = t.parent)
        {
            var drop = t.GetComponent<IDropHandler>();
            if (drop != null)
            {
                drop.OnDrop(data);
                break;
            }
        }
        // The end handler runs even when the drag was refused or nothing took the drop.
        from.GetComponent<IEndDragHandler>()?.OnEndDrag(data);
    }

    static void Show(Transform t, int depth, TextWriter output)
    {
        // Checks activeSelf, and the recursion stops at inactive objects, so their whole subtree
        // is omitted.
        if (!t || !t.gameObject.activeSelf)
            return;
        // Indents two spaces per depth, then gives the name and world x,y. Non-empty text, with
        // newlines written as \n, and a sprite name are appended when present.
        var line = new string(' ', depth * 2) + t.name + " @" + t.position.x + "," + t.position.y;
        var text = t.GetComponent<Text>();
        if (text && !string.IsNullOrEmpty(text.text))
            line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        var image = t.GetComponent<Image>();
        if (image && image.sprite)
            line += " [" + image.sprite.name + "]";
        output.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
            Show(t.GetChild(i), depth + 1, output);
    }
}
