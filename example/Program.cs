// The host example: the part that Unity and the device play for the game's scripts, and no more.
// It starts the game's server stand-in on a loopback port (UNITY_HOSTS sends the game's host names
// there), registers the scenes that Scenes.cs builds, loads scene 0 and runs the frame loop. It reads
// one command a line from standard input for what a player and the physics engine would deliver:
//   tap NAME         press and release at NAME's screen point
//   drag NAME X Y    press on NAME, move to the world point X Y over a few frames, release
//   hit A B          the physics engine's contact between A and B begins; leave A B: it ends
//   key Escape       a key press          tilt X     the device's sideways acceleration
//   type TEXT        the open keyboard's text, then done
//   open NAME        a dialog's DialogOpen, as the scene's button event would call it
//   wait SECONDS     pause / resume      show       quit
// It stops at quit, at the end of the input or when the game quits.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using norletia.unity;
using norletia.unity.game;

public static class Host {
    public static void Main(string[] args) {
        using (startserver()) {
            Scenes.register();
            Engine.load(0);
            Engine.run(3f);
            run(Console.In);
        }
    }

    /// <summary>The server stand-in on a free loopback port, answering from a copy of its data under persistentDataPath.</summary>
    public static GameServer startserver() {
        string data = Path.Combine(Engine.persistentDataPath, "server");
        if (!Directory.Exists(data)) {
            string from = Path.Combine(AppContext.BaseDirectory, "data");
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
                string to = Path.Combine(data, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to);
            }
        }
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "data.example=127.0.0.1:" + port + ",data-stage.example=127.0.0.1:" + port);
        return new GameServer(port, data);
    }

    public static void run(TextReader input) {
        string line;
        while (!Engine.quit && (line = input.ReadLine()) != null) {
            if (line.Trim().Length > 0) { command(line); }
        }
    }

    public static void command(string line) {
        Console.WriteLine("> " + line.Trim());
        string[] w = line.Trim().Split(' ');
        string rest = line.Trim().Substring(w[0].Length).Trim();
        switch (w[0]) {
        case "tap": tap(rest); break;
        case "drag": drag(w[1], number(w[2]), number(w[3])); break;
        case "hit":
        case "leave":
            if (!Engine.contact(find(w[1]), find(w[2]), w[0] == "hit")) { Console.WriteLine("no contact: " + w[1] + " " + w[2]); }
            Engine.run(0.1f);
            break;
        case "key":
            Engine.key((KeyCode)Enum.Parse(typeof(KeyCode), rest));
            Engine.run(0.1f);
            break;
        case "tilt":
            Engine.tilt(number(rest));
            Engine.run(0.1f);
            break;
        case "type":
            if (Engine.keyboard != null) {
                Engine.keyboard.text = rest;
                Engine.frame();
                Engine.keyboard.close();
            }
            Engine.run(0.1f);
            break;
        case "open":
            GameObject dialog = find(rest);
            if (dialog != null) { dialog.GetComponent<Dialog>().DialogOpen(); }
            Engine.run(0.1f);
            break;
        case "wait": Engine.run(number(rest)); break;
        case "pause":
        case "resume":
            Engine.pause(w[0] == "pause");
            Engine.run(0.1f);
            break;
        case "show": Console.Write(show()); break;
        case "quit":
            Application.Quit();
            Engine.frame();
            break;
        default: Console.WriteLine("unknown command: " + w[0]); break;
        }
    }

    static float number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The active loaded object of that name, one with a collider first.</summary>
    public static GameObject find(string name) {
        GameObject[] found = Engine.loaded.Where(o => o.name == name && o.activeInHierarchy).ToArray();
        GameObject go = found.FirstOrDefault(o => o.GetComponent<Collider>() != null) ?? found.FirstOrDefault();
        if (go == null) { Console.WriteLine("no active object " + name); }
        return go;
    }

    static Vector3 screen(GameObject go) {
        Camera cam = go.layer == Scenes.GUI ? Camera.allCameras.First(c => c.tag == "GUICamera") : Camera.main;
        return cam.WorldToScreenPoint(go.transform.position);
    }

    static void tap(string name) {
        GameObject go = find(name);
        if (go == null) { return; }
        Vector3 p = screen(go);
        Engine.pointer(p, true);
        Engine.frame();
        Engine.pointer(p, false);
        Engine.frame();
        Engine.run(0.1f);
    }

    static void drag(string name, float x, float y) {
        GameObject go = find(name);
        if (go == null) { return; }
        Vector3 from = screen(go);
        Vector3 to = Camera.main.WorldToScreenPoint(new Vector3(x, y, go.transform.position.z));
        Engine.pointer(from, true);
        Engine.frame();
        for (int i = 1; i <= 5; i++) {
            Engine.pointer(from + (to - from) * (i / 5f), true);
            Engine.frame();
        }
        Engine.pointer(to, false);
        Engine.frame();
        Engine.run(0.1f);
    }

    /// <summary>The loaded objects as a tree: inactive ones marked (their insides left out), texts and sprites shown, then the score.</summary>
    public static string show() {
        StringBuilder b = new StringBuilder();
        foreach (GameObject go in Engine.loaded.Where(o => o.transform.parent == null)) { tree(b, go, 0); }
        Game game = UnityEngine.Object.FindObjectOfType<Game>();
        if (game != null) { b.AppendLine("score: " + game.xdata.data.player.score); }
        return b.ToString();
    }

    static void tree(StringBuilder b, GameObject go, int depth) {
        b.Append(new string(' ', depth * 2)).Append(go.name);
        if (!go.activeSelf) { b.Append(" [inactive]"); }
        TextMesh t = go.GetComponent<TextMesh>();
        if (t != null) { b.Append(" \"").Append(t.text).Append('"'); }
        SpriteRenderer s = go.GetComponent<SpriteRenderer>();
        if (s != null && s.sprite != null) { b.Append(" sprite=").Append(s.sprite.name); }
        b.AppendLine();
        if (!go.activeSelf) { return; }
        foreach (Transform child in go.transform) { tree(b, child.gameObject, depth + 1); }
    }
}
