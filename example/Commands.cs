// The typed commands that stand for the touch screen, one a line (see the README); the host's part of a player's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Commands
{
    static GameObject pressed;

    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        // A NAME is the rest of the line, so it may hold spaces.
        string name = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "pointer":
                    Engine.PointAtBoard(new Vector3(Number(words[1]), 0, Number(words[2])));
                    return;
                case "down":
                    Engine.Down();
                    break;
                case "press":
                    if (!Touch(name, widget =>
                    {
                        pressed = widget;
                        Engine.SendMessage(widget, "OnPress", true);
                    })) return;
                    break;
                case "up":
                    if (pressed) Engine.Send(pressed, "OnPress", false);
                    pressed = null;
                    Engine.Up();
                    break;
                case "click":
                    if (!Touch(name, widget =>
                    {
                        Engine.SendMessage(widget, "OnPress", true);
                        Engine.SendMessage(widget, "OnPress", false);
                        Engine.SendMessage(widget, "OnClick", null);
                    })) return;
                    break;
                case "wait":
                    Engine.Wait(Number(words[1]));
                    return;
                case "show":
                    Show(name);
                    return;
                case "map":
                    Map();
                    return;
                default:
                    Engine.Out.WriteLine("Unknown command: " + line.Trim());
                    return;
            }
            Engine.Frame();
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Engine.Out.WriteLine("Cannot read: " + line.Trim());
        }
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    // As NGUI does, only an active widget with an enabled collider takes a touch, judged in the frame that hands it on;
    // the finger goes onto its screen point.
    static bool Touch(string name, Action<GameObject> handOn)
    {
        GameObject widget = GameObject.Find(name);
        if (!widget)
        {
            Engine.Out.WriteLine(name + " is not shown");
            return false;
        }
        Engine.PointAtScreen(widget.transform.position - Scenes.UiRoot + new Vector3(Screen.width / 2, Screen.height / 2, 0));
        Engine.Send(() =>
        {
            if (widget.collider == null || !widget.collider.enabled) Engine.Out.WriteLine(name + " cannot be touched");
            else handOn(widget);
        });
        return true;
    }

    static void Show(string name)
    {
        GameObject found = null;
        foreach (GameObject go in Engine.Objects)
        {
            if (go.name == name && (!found || (!found.activeInHierarchy && go.activeInHierarchy))) found = go;
        }
        if (!found)
        {
            Engine.Out.WriteLine("No object " + name);
            return;
        }
        Engine.Out.WriteLine(name + ": " + (found.activeInHierarchy ? "active" : "inactive") + " at " + found.transform.position
            + (found.collider != null && !found.collider.enabled ? ", collider off" : "") + (found.audio != null && found.audio.isPlaying ? ", sound played" : ""));
        ShowWidgets(found, found.activeInHierarchy);
        if (Engine.GuiText(found) != null) Engine.Out.WriteLine("  gui \"" + Engine.GuiText(found) + "\"");
    }

    // Under an active object, the parts that are not shown are marked.
    static void ShowWidgets(GameObject go, bool rootShown)
    {
        string name = "  " + go.name + (rootShown && !go.activeInHierarchy ? " [inactive]" : "") + ": ";
        UILabel label = go.GetComponent<UILabel>();
        UISprite sprite = go.GetComponent<UISprite>();
        UITexture texture = go.GetComponent<UITexture>();
        UIButton button = go.GetComponent<UIButton>();
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        if (label != null) Engine.Out.WriteLine(name + "label \"" + label.text.Replace("\n", "\\n") + "\" colour " + label.color);
        if (sprite != null) Engine.Out.WriteLine(name + "sprite " + sprite.spriteName + " colour " + sprite.color + " fill " + sprite.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        if (texture != null) Engine.Out.WriteLine(name + "texture " + (texture.mainTexture != null ? texture.mainTexture.width + "x" + texture.mainTexture.height : "none") + (texture.enabled ? "" : " (disabled)"));
        if (button != null) Engine.Out.WriteLine(name + "button" + (button.enabled ? "" : " (disabled)"));
        if (renderer != null) Engine.Out.WriteLine(name + "sprite renderer" + (renderer.sprite != null ? " " + renderer.sprite.name : "") + " colour " + renderer.color + (renderer.enabled ? " drawn" : " not drawn"));
        for (int i = 0; i < go.transform.childCount; i++) ShowWidgets(go.transform.GetChild(i).gameObject, rootShown);
    }

    // The board from the finish down: ~ water, T tree, A stone, # rail, o train, . free.
    static void Map()
    {
        Dictionary<int, char> cells = new Dictionary<int, char>();
        foreach (RailPartController rail in RailwayController.allRails)
        {
            if (!rail || !rail.gameObject.activeInHierarchy) continue;
            Bounds b = rail.colliders[0].bounds;
            for (int x = (int)Math.Ceiling(b.min.x); x <= (int)Math.Floor(b.max.x); x++)
            {
                for (int z = (int)Math.Ceiling(b.min.z); z <= (int)Math.Floor(b.max.z); z++) cells[Cell(x, z)] = '#';
            }
        }
        foreach (Obstacle obstacle in ObstaclesController.obstacles)
        {
            if (!obstacle || !obstacle.gameObject.activeInHierarchy) continue;
            Vector3 p = obstacle.transform.position;
            cells[Cell(Round(p.x), Round(p.z))] = "AT~F"[(int)obstacle.myType];
        }
        GameObject train = GameObject.Find("Train");
        if (train) cells[Cell(Round(train.transform.position.x), Round(train.transform.position.z))] = 'o';
        for (int z = (int)LevelGenerator.maxZ; z >= -10; z--)
        {
            char[] row = new char[20];
            for (int x = -10; x < 10; x++)
            {
                char c;
                row[x + 10] = cells.TryGetValue(Cell(x, z), out c) ? c : '.';
            }
            Engine.Out.WriteLine(z.ToString().PadLeft(4) + " " + new string(row));
        }
    }

    static int Cell(int x, int z) { return x * 1000 + z; }

    static int Round(float f) { return (int)Math.Floor(f + 0.5f); }
}
