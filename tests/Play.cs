using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the player's scene and drives it with the player's commands, keeping what it prints.
/// </summary>
public class Play {
    // The way through each stage, by play.
    public static readonly string[][] solutions = {
        new[] { "click kuroshimi", "drop coin kuroshimi", "click hannnin", "drop coin hannnin" },
        new[] { "click gomibako", "drop Purin tantei" },
        new[] { "click Ago", "drop ago Ago" },
        new[] { "click Purin", "drop Purin Netyan", "click Game" },
        new[] { "click Takee", "drop Take Takenoko" },
        new[] { "click Sister", "drop Seisui zonbii" },
    };

    readonly StringWriter output = new StringWriter();
    int read;
    public readonly Player player;
    public readonly string start; // what was printed on the way to the stage

    public Play(int stage = 1) {
        Console.SetOut(output);
        Engine.Reset();
        player = new Player();
        for (var i = 0; i < stage - 1; ++i) {
            Do(solutions[i]);
        }
        start = output.ToString();
        read = start.Length;
    }

    public StageScreenMgr Mgr => player.scene.stageScreenMgr;
    public NewNovelScreenMgr Novel => player.scene.novel;
    public Stage Stage => Mgr.stages[Mgr.stageIndex];
    public string[] Items => Mgr.items.Select(i => i.itemName).ToArray();

    public bool Shown(string name) {
        return Scene.Descendants(Stage.transform).Any(t => t.name == name && t.gameObject.activeInHierarchy);
    }

    /// <summary>Runs each command, tapping through lines and item panels after it; returns what was printed.</summary>
    public string Do(params string[] commands) {
        TapThrough();
        foreach (var command in commands) {
            player.Command(command);
            TapThrough();
        }
        return Printed();
    }

    /// <summary>Runs each command as it is, with no taps; returns what was printed.</summary>
    public string Type(params string[] commands) {
        foreach (var command in commands) {
            player.Command(command);
        }
        return Printed();
    }

    void TapThrough() {
        for (var i = 0; i < 50 && Novel.gameObject.activeSelf && (Novel.msgPanel.activeSelf || Novel.getItemPanel.activeSelf); ++i) {
            player.Command("tap");
        }
    }

    string Printed() {
        var text = output.ToString().Substring(read);
        read += text.Length;
        return text;
    }

    public static int Lines(string printed) {
        return printed.Split('\n').Count(l => l.StartsWith("["));
    }

    /// <summary>Each part stands in what was printed, after the one before it.</summary>
    public static void InOrder(string printed, params string[] parts) {
        var at = 0;
        foreach (var part in parts) {
            var next = printed.IndexOf(part, at, System.StringComparison.Ordinal);
            Assert.True(next >= 0, $"'{part}' after position {at} in:\n{printed}");
            at = next + part.Length;
        }
    }
}
