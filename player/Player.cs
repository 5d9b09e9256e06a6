using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game as a console program: it runs frames, turns typed lines into the
/// taps, clicks and drags that Unity's event system would deliver, and prints what the screen shows.
/// No game rule lives here.
/// </summary>
public class Player {
    const float frameStep = 0.05f;
    const int framesPerCommand = 200; // ten seconds of game time

    public readonly Scene scene;
    readonly Dictionary<string, string> seen = new Dictionary<string, string>();
    readonly Dictionary<string, (string label, string from)> moving = new Dictionary<string, (string, string)>();
    readonly HashSet<string> movedNow = new HashSet<string>();

    public Player() {
        scene = new Scene();
        Look(false);
        RunFrames();
    }

    public static void Main() {
        var player = new Player();
        while (true) {
            if (!Console.IsInputRedirected) {
                Console.Write("> ");
            }
            var line = Console.ReadLine();
            if (line == null || line.Trim() == "quit") {
                break;
            }
            if (Console.IsInputRedirected) {
                Console.WriteLine("> " + line);
            }
            player.Command(line);
        }
    }

    StageScreenMgr Mgr => scene.stageScreenMgr;

    // False, and says so, while a line, options, the item panel, a filter or the ending covers the stage.
    bool Reachable() {
        var covered = scene.novel.gameObject.activeSelf || Mgr.alphaFilter.activeSelf || Mgr.topLevelFilter.activeSelf || scene.ends.gameObject.activeSelf;
        if (covered) {
            Console.WriteLine("the screen is covered");
        }
        return !covered;
    }

    /// <summary>Carries out one typed line, then runs ten seconds of frames.</summary>
    public void Command(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var verb = words.Length == 0 ? "tap" : words[0];
        if (verb == "tap" && words.Length <= 1) {
            Tap();
        } else if (words.Length == 1 && int.TryParse(verb, out var option)) {
            Pick(option);
        } else if ((verb == "left" || verb == "right") && words.Length == 1) {
            if (Reachable()) {
                if (verb == "left") {
                    Mgr.OnClickLeft();
                } else {
                    Mgr.OnClickRight();
                }
            }
        } else if (verb == "click" && words.Length == 2) {
            Click(words[1]);
        } else if (verb == "drop" && words.Length == 3) {
            Drop(words[1], words[2]);
        } else {
            Console.WriteLine("unknown command: " + line);
        }
        Look(true);
        RunFrames();
    }

    void Tap() {
        if (scene.ends.gameObject.activeSelf) {
            scene.ends.OnClickTap();
        } else if (scene.novel.gameObject.activeSelf) {
            scene.novel.OnClickTap();
        }
    }

    void Pick(int option) {
        var options = scene.novel.optionTexts;
        if (scene.novel.optionsPanel.activeInHierarchy && option >= 0 && option < options.Length && options[option].gameObject.activeSelf) {
            scene.novel.OnClickOption(option);
        } else {
            Console.WriteLine($"there is no option {option} to pick");
        }
    }

    void Click(string name) {
        var target = Find(name);
        if (target == null) {
            return;
        }
        var button = target.gameObject.GetComponent<Button>();
        if (button != null && !button.enabled) {
            Console.WriteLine(name + " does not respond");
        } else if (target.behind != null && target.behind.activeInHierarchy) {
            Console.WriteLine($"{name} is behind {target.behind.name}");
        } else {
            Invoke(target, target.clicks);
        }
    }

    void Drop(string itemName, string name) {
        var item = Mgr.items.Find(i => i.itemName == itemName);
        if (item == null) {
            Console.WriteLine("you hold no " + itemName);
            return;
        }
        var target = Find(name);
        if (target == null) {
            return;
        }
        // The drag marks the item, the target's drop handlers run, and the drag's end clears it.
        Mgr.OnBeginDragItem(item);
        Invoke(target, target.drops);
        Mgr.OnEndDragItem();
    }

    // The shown object of that name on the current stage, when nothing covers the stage.
    Scene.Target Find(string name) {
        if (!Reachable()) {
            return null;
        }
        var stage = Mgr.stages[Mgr.stageIndex];
        var target = scene.targets.Find(t => t.stage == stage && t.gameObject.name == name && t.gameObject.activeInHierarchy);
        if (target == null) {
            Console.WriteLine($"there is no {name} here");
        }
        return target;
    }

    static void Invoke(Scene.Target target, string[] handlers) {
        foreach (var handler in handlers) {
            var method = target.stage.GetType().GetMethod(handler);
            var parameters = method.GetParameters();
            var args = parameters.Select(p => p.ParameterType == typeof(GameObject) ? target.gameObject : (object)target.gameObject.GetComponent(p.ParameterType)).ToArray();
            method.Invoke(target.stage, args);
        }
    }

    void RunFrames() {
        for (var i = 0; i < framesPerCommand; ++i) {
            Engine.Frame(frameStep);
            Look(true);
        }
        foreach (var key in moving.Keys.ToList()) {
            Settle(key);
        }
    }

    // Compares what the screen shows now with the last frame and prints each change.
    void Look(bool print) {
        movedNow.Clear();
        Walk(scene.stageScreen.transform, false, print);
        var novel = scene.novel;
        Note("view", "view ", Mgr.viewIndex.ToString(), print);
        var kao = novel.leftKao.gameObject.activeSelf ? "left " + SpriteName(novel.leftKao)
            : novel.rightKao.gameObject.activeSelf ? "right " + SpriteName(novel.rightKao) : "no face";
        Note("line", "", novel.msgPanel.activeInHierarchy ? $"[{kao}] {novel.msgText.text}" : "", print);
        var options = novel.optionTexts.Where(o => o.gameObject.activeSelf).Select((o, i) => $"{i}) {o.text}");
        Note("options", "options: ", novel.optionsPanel.activeInHierarchy ? string.Join("  ", options) : "", print);
        Note("item", "item panel: ", novel.getItemPanel.activeInHierarchy ? novel.itemNameText.text : "", print);
        var items = Mgr.items.Count == 0 ? "(empty)" : string.Join(", ", Mgr.items.Select(i => i.itemName));
        Note("inventory", "inventory: ", items, print);
        Note("ending", "ending: ", scene.ends.gameObject.activeInHierarchy ? scene.ends.endText.text : "", print);
        foreach (var key in moving.Keys.Where(k => !movedNow.Contains(k)).ToList()) {
            Settle(key);
        }
    }

    void Walk(Transform transform, bool parentHid, bool print) {
        var gameObject = transform.gameObject;
        var id = gameObject.GetInstanceID() + " ";
        var visible = gameObject.activeInHierarchy;
        var wasVisible = seen.TryGetValue(id + "visible", out var was) && was == "shown";
        var hid = wasVisible && !visible;
        if (hid) {
            foreach (var key in moving.Keys.Where(k => k.StartsWith(id)).ToList()) {
                Settle(key);
            }
        }
        // Only the topmost object that was hidden is named; each object that appears is named.
        Note(id + "visible", gameObject.name + " ", visible ? "shown" : "hidden", print && !(hid && parentHid));
        // What a hidden object holds is taken in silently, so that it prints as it changes when shown;
        // a move starts from where the object stands when it appears.
        var graphic = gameObject.GetComponent<Graphic>();
        if (graphic != null) {
            var color = graphic.color;
            if (graphic is Image image) {
                Note(id + "sprite", gameObject.name + " sprite ", SpriteName(image), print && visible);
            }
            Note(id + "color", gameObject.name + " color ", $"#{(int)(color.r * 255):X2}{(int)(color.g * 255):X2}{(int)(color.b * 255):X2}", print && visible);
            Move(id + "alpha", gameObject.name + " alpha", color.a.ToString("0.##"), visible && wasVisible);
        }
        Move(id + "scale", gameObject.name + " scale", transform.localScale.ToString(), visible && wasVisible);
        Move(id + "position", gameObject.name + " position", transform.localPosition.ToString(), visible && wasVisible);
        for (var i = 0; i < transform.childCount; ++i) {
            Walk(transform.GetChild(i), hid, print);
        }
    }

    static string SpriteName(Image image) {
        return image.sprite == null ? "none" : image.sprite.name;
    }

    // A discrete value: printed as soon as it changes, unless it became empty.
    void Note(string key, string label, string value, bool print) {
        if (seen.TryGetValue(key, out var old) && old != value && print && value != "") {
            Console.WriteLine(label + value);
        }
        seen[key] = value;
    }

    // A value that tweens move frame by frame: printed once, from where it started to where it settled.
    void Move(string key, string label, string value, bool shownBefore) {
        if (shownBefore && seen.TryGetValue(key, out var old) && old != value) {
            if (!moving.ContainsKey(key)) {
                moving[key] = (label, old);
            }
            movedNow.Add(key);
        }
        seen[key] = value;
    }

    void Settle(string key) {
        var (label, from) = moving[key];
        moving.Remove(key);
        Console.WriteLine(from == seen[key] ? label + " shook and came back" : $"{label} {from} -> {seen[key]}");
    }
}
