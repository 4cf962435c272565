// The example host: does the engine's part for the game scripts. It holds the build order, builds
// each scene's objects as the Unity scenes would hold them, runs frames and hands typed input on.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public const float step = 0.02f;//每帧的时间

    public static void Main()
    {
        Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        { Do(line); }
    }

    public static void Load()
    {
        Engine.scenes = new[] { "splash", "start", "game" };
        Engine.build = Build;
        Engine.Load(0);
    }

    private static void Build(string scene)
    {
        if (scene == "splash")
        { new GameObject("splash", typeof(UnityChan.SplashScreen)); }
        else if (scene == "start")
        {
            GameObject root = new GameObject("Canvas", typeof(start));
            GameObject button = Child(root, "start", typeof(Button));
            Child(button, "ts", typeof(Text)).GetComponent<Text>().text = "开始游戏";
            GameObject tx = Child(root, "tx");
            for (int i = 0; i < 4; i++)
            { Child(Child(tx, i.ToString()), "zhezhao"); }
            tx.SetActive(false);
        }
        else
        {
            new GameObject("Camera", typeof(Camera)).transform.position = new Vector3(0, 10, -30);
            new GameObject("manager", typeof(manager));
        }
    }

    private static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // One typed command: wait S, click PATH, drag PATH X Y, release PATH, send PATH METHOD [N], show.
    public static void Do(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
        { return; }
        if (w[0] == "wait")
        {
            for (int n = (int)Math.Round(float.Parse(w[1]) / step); n > 0; n--)
            { Engine.Frame(step); }
            return;
        }
        if (w[0] == "show")
        {
            Engine.Show();
            return;
        }
        GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
        if (go == null)
        {
            Console.WriteLine("no object: " + line);
            return;
        }
        if (w[0] == "click")
        {
            // The click goes to the nearest object up the hierarchy that handles it.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                IPointerClickHandler h = t.GetComponent<IPointerClickHandler>();
                if (h != null)
                {
                    h.OnPointerClick(new PointerEventData());
                    break;
                }
            }
        }
        else if (w[0] == "drag")
        { go.GetComponent<ScrollRect>().OnDrag(new PointerEventData { delta = new Vector2(float.Parse(w[2]), float.Parse(w[3])) }); }
        else if (w[0] == "release")
        { go.GetComponent<ScrollRect>().OnEndDrag(new PointerEventData()); }
        else if (w[0] == "send")
        { go.SendMessage(w[2], w.Length > 3 ? int.Parse(w[3]) : null); }
        else
        { Console.WriteLine("unknown command: " + line); }
    }
}
