/*
 * Runs the zombie stage. OnStart plays an opening conversation through Novel, and each click or
 * drop handler queues its own coroutine of awaited Msg lines. The holy-water item comes from the
 * sister and is granted only while seisuiflg is 0; OnEnable resets that flag and shows the zombie
 * object again. Drops go through stageScreenMgr.UseItem: the two wrong targets send the player to
 * different endings with GoToEnd, and the zombie target hides zonbii and calls StageClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Stage6 : Stage {
    public Sprite tanteiKao;
    public Sprite zyosyuKao;

    public Sprite otokoKao;
    public Sprite onnaKao;
    public Sprite zonnbiKao;


    public Sprite sisterKao;
    public ItemDef SeisuiDef;

    /// <summary>
    /// 0 until the holy water has been handed out, then 1; this keeps later talks with the sister
    /// from granting the item again.
    /// </summary>
    public int seisuiflg;
    public GameObject zonbii;
        
    void OnEnable()
    {
        // Reset on every enable so a replayed stage can hand out the item once more.
        seisuiflg = 0;
        zonbii.SetActive(true);
    }
    /// <summary>
    /// Override of the base stage's start hook; the opening dialogue runs as its own Novel
    /// coroutine.
    /// </summary>
    public override void OnStart() {
        Novel(Op());
    }

    IEnumerator Op()
    {
        yield return Msg("まったく、困ったな、まさかゾンビが大量発生するとは", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("なんとか近くの小屋に隠れましたが大変ですね", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("他にもこの小屋に隠れてる先客が何人かいるな･･･しかし、何かもめてるみたいだな", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("ちょっと事情を聞いてみましょうか", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
    }

    public void OnClickOtoko()
    {
        Novel(ClickOtoko());
    }

    IEnumerator ClickOtoko()
    {
        yield return Msg("冗談じゃないぜ･･･なんでこんな事になっちまったんだ･･･あぁ･･･ステファニー、", otokoKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("無事でいてくれるかな･･･ところで、この小屋なんか臭くないか？", otokoKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnClickOnna()
    {
        Novel(ClickOnna());
    }

    IEnumerator ClickOnna()
    {
        yield return Msg("私の気のせいじゃなければ、この小屋の中にゾンビに噛まれたゾンビ予備軍が隠れてるのよ･･･", onnaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("今のうちに見つけないとみんな共倒れよ！あなた探偵なの！？だったら隠れゾンビ野郎を見つけてよ！！", onnaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("なるほど･･･任された", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("うーん、そんな事になってたんですね、しかし、ゾンビか･･･怪しいやついますか？", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("これは難事件だな。", tanteiKao, NewNovelScreenMgr.FaceType.Right);

    }

    public void OnClickYabai()
    {
        Novel(ClickYabai());
    }

    IEnumerator ClickYabai()
    {
        yield return Msg("ぐぅ･･･", zonnbiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("･･･あのゾンビに噛まれた人を探してるんですけど･･･そうですよね？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("あ？違うよ。噛まれてないよ", zonnbiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("でも、現在進行形で噛まれてるみたいに見えるのですが？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("ち、違うよ。こ、これは彼女だよ。", zonnbiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("ずいぶん個性的な彼女だな", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("なるほど･･･", tanteiKao, NewNovelScreenMgr.FaceType.Left);
    }

    public void OnClickSister()
    {
        Novel(ClickSister());
    }

    IEnumerator ClickSister()
    {
        yield return Msg("私は通りすがりのシスターです。ゾンビに効く聖水をもってまーす", sisterKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("それは助かる", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("2980円でーす", sisterKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("金取るのか･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("ここは僕が払っておきます！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        // The purchase dialogue always plays; only the grant is gated. A second visit repeats the
        // lines without giving a duplicate item.
        if (seisuiflg == 0)
        {
            yield return GetItem(SeisuiDef);
            seisuiflg = 1;
        }
        yield return Msg("怪しい人にこの聖水をかけてみよう！", tanteiKao, NewNovelScreenMgr.FaceType.Right);
    }


    public void OnDropOtoko()
    {
        Novel(DropOtoko());
    }

    IEnumerator DropOtoko()

    {
        // All three drop handlers share this shape: UseItem must return true before any reaction
        // plays, otherwise the coroutine finishes silently.
        bool seisui = stageScreenMgr.UseItem(SeisuiDef.itemName);



        if (seisui)

        {
            yield return Msg("なにしやがる！なんかくせぇ！！", otokoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("怒られた！！", null, NewNovelScreenMgr.FaceType.None);
            // Awaited as the last step. Each wrong target passes its own EndType: WAKARERO here,
            // ROLICON for the woman.
            yield return stageScreenMgr.GoToEnd(Ends.EndType.WAKARERO, true);
        }
    }

    public void OnDropOnna()
    {
        Novel(DropOnna());
    }

    IEnumerator DropOnna()

    {
        bool seisui = stageScreenMgr.UseItem(SeisuiDef.itemName);



        if (seisui)

        {
            yield return Msg("なにすんのよ！！服がぬれちゃったじゃないの！！セクハラよ！！", onnaKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("怒られた！！", null, NewNovelScreenMgr.FaceType.None);
            yield return stageScreenMgr.GoToEnd(Ends.EndType.ROLICON, true);
        }
    }

    public void OnDropzonnbi()
    {
        Novel(Dropzonnbi());
    }

    IEnumerator Dropzonnbi()

    {
        bool seisui = stageScreenMgr.UseItem(SeisuiDef.itemName);



        if (seisui)

        {
            // The sound starts before the awaited scream line, so it plays while that line is on
            // screen.
            App.instance.PlaySE(App.instance.seisuiSE);
            yield return Msg("ぐおぉおお！！！", zonnbiKao, NewNovelScreenMgr.FaceType.Left);
            // Hidden after the scream is dismissed and before the narration, so the narration
            // appears with the zombie already gone.
            zonbii.SetActive(false);
            yield return Msg("怪しい人は灰になった。彼がどうやらゾンビだったようだ", null, NewNovelScreenMgr.FaceType.None);
            // This is the only target whose drop clears the stage.
            stageScreenMgr.StageClear();
        }
    }

}
