/*
 * Builds the whole game as a tree of placeholder objects, and the order of the steps matters. App
 * comes first, then the novel screen, then the stage screen. Its stages are built after
 * stageScreenMgr exists, so Fill can hand it to them. The end screen comes last. Each stage root
 * is made inactive before its component is added, so the stage's Awake and OnEnable wait until the
 * stage is shown, after Fill and Layout have run. The wiring table then turns into targets: one
 * entry for every object, in every stage, that takes a click or a drop, for callers to look up by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates in code what the Unity scene would hold: App, the novel screen, the stage screen with
/// the seven stages and the ending screen, each field filled with a placeholder named after it,
/// and each stage's objects wired to their click and drop handlers.
/// </summary>
public class Scene {
    /// <summary>An object of a stage that takes clicks or drops, and the stage handlers they reach.</summary>
    public class Target {
        public Stage stage;
        public GameObject gameObject;
        /// <summary>
        /// Names of methods on stage, run one after another in this order; an empty array when the
        /// object takes no clicks (or drops).
        /// </summary>
        public string[] clicks;
        public string[] drops;
        public GameObject behind; // a click reaches it only while this one is hidden
    }

    /// <summary>
    /// Index i holds the type of stage i + 1 and matches wiring[i], so both arrays must stay the
    /// same length and order.
    /// </summary>
    static readonly Type[] stageTypes = { typeof(Stage1), typeof(Stage2), typeof(Stage3), typeof(Stage4), typeof(Stage5), typeof(Stage6), typeof(Stage7) };

    // Per stage: "object clickHandlers dropHandlers", "-" for none, "+" between handlers run in turn.
    // haha's pudding handler runs first: a handler whose dialogue ends at once closes the shared
    // novel screen, which would hide the line of the one before it.
    static readonly string[][] wiring = {
        new[] { "kuroshimi OnClickShimi OnDropShimi", "Slime OnClickSlime -", "Coin OnClickCoin -", "Marchant OnClickMarchant OnDropAtMarchant",
            "maouSlime OnClickMaouSlime -", "ika OnClickika OnDropika", "panthu OnClickpanthu OnDroppanthu", "hannnin OnClickhannin OnDrophannin" },
        new[] { "PoisonSlime OnClickPoisonSlime OnDropPaintAtPoisonSlime", "gomibako OnClickGomibako -", "tegami OnClickTegami -",
            "netyan OnClicknetyan OnDropnetyankami", "haha OnClickhaha OnDrophahapurin+OnDrophahakami", "tantei OnClicktantei OnDroptanteikami",
            "Gedoku OnClickGedoku -", "girl - OnDropAtGirl" },
        new[] { "Higaisha OnClickhigaisha -", "Samurai OnClicksamurai OnDropsamurai", "Ninzya OnClickninsha OnDropninzya", "Ago OnClickago OnDropago" },
        new[] { "Purin OnClickPurin -", "MaeReizouko OnClickReizouko -", "Haha OnClickhaha -", "Netyan OnClicknetyan OnDropnetyan",
            "Tantei OnClicktantei -", "Game OnClickgame -" },
        new[] { "Hime OnClickHime OnDropHime", "Kinoko1 OnClickKinoko1 -", "Kinoko2 OnClickKinoko2 -", "Kinoko3 OnClickKinoko3 -",
            "Kinoko4 OnClickKinoko4 -", "Takee OnClickTake -", "Mario OnClickMario -", "Ruizi OnClickruizi -", "Takenoko OnClicktakenoko OnDroptakenoko" },
        new[] { "Otoko OnClickOtoko OnDropOtoko", "Onna OnClickOnna OnDropOnna", "zonbii OnClickYabai OnDropzonnbi", "Sister OnClickSister -" },
        new[] { "Higaisha OnClickHigaisha -", "Tubo OnClicktubo -", "Yuusha OnClickYuusha OnDropyuusha", "Hone OnClickHone -",
            "Sister OnClickSister OnDropsister", "Monster OnClickMonster -" },
    };

    public readonly App app;
    public readonly NewNovelScreenMgr novel;
    public readonly StageScreenMgr stageScreenMgr;
    public readonly Ends ends;
    public readonly GameObject stageScreen;
    /// <summary>
    /// Filled stage by stage in wiring order, so targets of Stage1 come first.
    /// </summary>
    public readonly List<Target> targets = new List<Target>();

    public Scene() {
        // The App object is active, so Awake runs as soon as the component is added, before Fill
        // gives it its fields.
        app = new GameObject("App").AddComponent<App>();
        // stageScreenMgr is still null here, so a StageScreenMgr field on App would stay null; the
        // stages are filled only after it is set.
        Fill(app);

        var novelScreen = new GameObject("NovelScreen");
        novel = novelScreen.AddComponent<NewNovelScreenMgr>();
        novel.msgPanel = Child(novelScreen, "MsgPanel");
        novel.msgText = Child(novel.msgPanel, "MsgText").AddComponent<Text>();
        novel.leftKao = Child(novel.msgPanel, "LeftKao").AddComponent<Image>();
        novel.rightKao = Child(novel.msgPanel, "RightKao").AddComponent<Image>();
        novel.optionsPanel = Child(novelScreen, "OptionsPanel");
        // Three option slots, each with a Button and a Text on one object; Options hides the slots
        // beyond the texts it gets, and never shows a fourth text.
        novel.optionTexts = Enumerable.Range(0, 3).Select(i => {
            var option = Child(novel.optionsPanel, "Option" + i);
            option.AddComponent<Button>();
            return option.AddComponent<Text>();
        }).ToArray();
        novel.getItemPanel = Child(novelScreen, "GetItemPanel");
        novel.itemNameText = Child(novel.getItemPanel, "ItemName").AddComponent<Text>();
        // The panels and the NovelScreen object itself all start hidden.
        foreach (var panel in new[] { novel.msgPanel, novel.optionsPanel, novel.getItemPanel, novelScreen }) {
            panel.SetActive(false);
        }

        stageScreen = new GameObject("StageScreen");
        stageScreenMgr = stageScreen.AddComponent<StageScreenMgr>();
        // ShowGetItemPanel adds items through this reference.
        novel.stageScreenMgr = stageScreenMgr;
        // BuildStage reads stageScreen and adds to targets, so stageScreen must already be set
        // when this runs.
        stageScreenMgr.stages = Enumerable.Range(0, stageTypes.Length).Select(BuildStage).ToArray();
        // Both filters are made after the seven stage roots, so they are the last children of
        // StageScreen, and both start hidden.
        stageScreenMgr.alphaFilter = Image(stageScreen, "AlphaFilter").gameObject;
        stageScreenMgr.topLevelFilter = Image(stageScreen, "TopLevelFilter").gameObject;
        stageScreenMgr.alphaFilter.SetActive(false);
        stageScreenMgr.topLevelFilter.SetActive(false);

        var endScreen = new GameObject("EndScreen");
        // Inactive before Ends is added, so the screen receives no messages until Show activates
        // it.
        endScreen.SetActive(false);
        ends = endScreen.AddComponent<Ends>();
        ends.stageScreenMgr = stageScreenMgr;
        ends.endText = Child(endScreen, "EndText").AddComponent<Text>();
        // StageScreenMgr never goes through Fill, so each reference it is given here is set by
        // hand.
        stageScreenMgr.ends = ends;
    }

    Stage BuildStage(int index) {
        var root = Child(stageScreen, "Stage" + (index + 1));
        // Deactivated before the stage component is added, so the stub sends Awake and OnEnable
        // only when the stage is first shown.
        root.SetActive(false);
        // Made before Fill adds its placeholders, which is what keeps Background the first child.
        if (index < 2) {
            Image(root, "Background"); // child 0, which Stage1 and Stage2 reset on enable
        }
        var stage = (Stage)root.AddComponent(stageTypes[index]);
        // Layout moves and creates objects that Fill has just made, and the wiring below must find
        // Layout's objects, so this order is needed.
        Fill(stage);
        Layout(stage);
        // Each line splits into object name, click handlers and drop handlers. For example, "girl
        // - OnDropAtGirl" gives no clicks and drops = { "OnDropAtGirl" }.
        foreach (var line in wiring[index]) {
            var words = line.Split(' ');
            // The whole subtree is searched, so a name made twice yields two targets with the same
            // handlers, as with Stage2's two PoisonSlime objects.
            var found = Descendants(root.transform).Where(t => t.name == words[0]).Select(t => t.gameObject).ToList();
            if (found.Count == 0) {
                // A name that Fill and Layout did not make gets a new Image directly under the
                // stage root.
                found.Add(Image(root, words[0]).gameObject);
            }
            foreach (var gameObject in found) {
                targets.Add(new Target { stage = stage, gameObject = gameObject, clicks = Handlers(words[1]), drops = Handlers(words[2]) });
            }
        }
        if (stage is Stage4 stage4) {
            // Find searches every target so far, but no wired object of Stages 1 to 3 is named
            // Game, so this always picks Stage4's Game.
            targets.Find(t => t.gameObject.name == "Game").behind = stage4.Netyan;
        }
        return stage;
    }

    // What the scripts find by place or name, and how each stage's objects stand at the start.
    static void Layout(Stage stage) {
        // Only Stage1 and Stage2 have a Background child; for the others this is null, and only
        // the cases below that have one use it.
        var background = stage.transform.Find("Background")?.gameObject;
        switch (stage) {
            case Stage1 stage1:
                // kuroshimi was made by Fill under the stage root; here it moves under Background,
                // where the wiring search still finds it.
                stage1.kuroshimi.transform.SetParent(background.transform);
                // Made here, under Background, so the wiring finds this Slime and does not create
                // another at the stage root.
                WithSlash(Image(background, "Slime"));
                Image(background, "Coin");
                Image(background, "TapArea");
                // Starts at half size; the maouSlime ending scales it from (0.5, 0.5, 0.5) to (1,
                // 1, 1).
                stage1.maouSlime.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                stage1.marchantCoin.color = new Color(1, 1, 1, 0);
                break;
            case Stage2 stage2:
                stage2.tegami.transform.SetParent(background.transform);
                WithSlash(Image(background, "PoisonSlime"));
                // Two objects with the same name, and each becomes its own target.
                WithSlash(Image(background, "PoisonSlime"));
                Image(background, "TapArea");
                // The Heal child is made hidden, ready for the heal animation.
                Image(stage2.girl.gameObject, "Heal").gameObject.SetActive(false);
                break;
            case Stage7 stage7:
                // maou starts fully transparent; the stage fades it from alpha 0 to 1.
                stage7.maou.GetComponent<Image>().color = new Color(1, 1, 1, 0);
                stage7.fukkatu.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Every slime gets a hidden Slash child, whose sprite the slash animation changes.
    /// </summary>
    static void WithSlash(Image slime) {
        Image(slime.gameObject, "Slash").gameObject.SetActive(false);
    }

    // Each public field gets a placeholder named after it, as the Inspector would hold.
    void Fill(MonoBehaviour behaviour) {
        // GetFields without DeclaredOnly also returns public fields inherited from base classes.
        // Fields of a type that is not listed keep their value.
        foreach (var field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            var type = field.FieldType;
            object value = null;
            if (type == typeof(GameObject)) {
                // GameObject fields also get an Image, so that sprite and alpha changes on them
                // can be shown.
                value = Image(behaviour.gameObject, field.Name).gameObject;
            } else if (type == typeof(Image) || type == typeof(RectTransform)) {
                var image = Image(behaviour.gameObject, field.Name);
                // A RectTransform field receives image.transform; SetValue checks the runtime
                // type, which is a RectTransform on every object made here.
                value = type == typeof(Image) ? image : image.transform;
            } else if (type == typeof(Button)) {
                value = Image(behaviour.gameObject, field.Name).gameObject.AddComponent<Button>();
            } else if (type == typeof(Sprite)) {
                value = new Sprite { name = field.Name };
            } else if (type == typeof(Sprite[])) {
                // Three frames named after the field, such as slashes1 to slashes3 for a field
                // named slashes.
                value = Enumerable.Range(1, 3).Select(i => new Sprite { name = field.Name + i }).ToArray();
            } else if (type == typeof(ItemDef)) {
                var itemDef = ScriptableObject.CreateInstance<ItemDef>();
                // A trailing "Def" is cut from the name: a field named coinDef gets the item name
                // coin, and one named ago keeps ago.
                itemDef.itemName = field.Name.EndsWith("Def") ? field.Name.Substring(0, field.Name.Length - 3) : field.Name;
                value = itemDef;
            } else if (type == typeof(StageScreenMgr)) {
                value = stageScreenMgr;
            } else if (type == typeof(AudioClip)) {
                value = new AudioClip { name = field.Name };
            } else if (type == typeof(AudioSource)) {
                // No Image here; the source takes the field's name, so it prints as, for example,
                // "sound bgmSource: stop".
                value = Child(behaviour.gameObject, field.Name).AddComponent<AudioSource>();
            } else {
                continue;
            }
            field.SetValue(behaviour, value);
        }
    }

    static string[] Handlers(string word) {
        // "-" means no handlers; otherwise "+" separates them, so "A+B" gives { "A", "B" }, to be
        // run in that order.
        return word == "-" ? new string[0] : word.Split('+');
    }

    static GameObject Child(GameObject parent, string name) {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static Image Image(GameObject parent, string name) {
        return Child(parent, name).AddComponent<Image>();
    }

    /// <summary>
    /// Depth-first and parent before children, so results come in tree order: a child, then
    /// everything under it, then the next child.
    /// </summary>
    public static IEnumerable<Transform> Descendants(Transform transform) {
        for (var i = 0; i < transform.childCount; ++i) {
            var child = transform.GetChild(i);
            yield return child;
            foreach (var below in Descendants(child)) {
                yield return below;
            }
        }
    }
}
