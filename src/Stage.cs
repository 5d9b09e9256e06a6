/*
 * Base class for stage scripts. It wraps calls into the shared novel screen manager so a stage can
 * script dialogue, tween sequences, frame animations, option choices and item pickups as
 * coroutines. Each helper reactivates the novel screen before it hands off to the manager, and
 * Novel starts a script and deactivates the screen once the whole script has ended. Two blackout
 * routines fade a full-screen filter to black and then run a coroutine supplied by the caller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 各ステージの基底クラスです。アニメ調整用のユーティリティが入っています。
/// </summary>
public class Stage : MonoBehaviour {

    // 各ステージから参照できるようにここに置いとく。Inspectorからドラッグして設定を
    public StageScreenMgr stageScreenMgr;

    /// <summary>
    /// Empty hooks, so a subclass overrides only the ones it needs.
    /// </summary>
    public virtual void OnStart() { }
    public virtual void OnView(int index) { }

    // 今から始めるいろいろ処理をここでいちいち書くのはめんどうなのでラップしておく
    protected void Novel(IEnumerator coroutine) {
        StartCoroutine(_Novel(coroutine));
    }
    /// <summary>
    /// Yielding the script runs it as a nested coroutine, so the screen is hidden only after the
    /// script's last step finishes, not at its first yield.
    /// </summary>
    IEnumerator _Novel(IEnumerator coroutine) {
        yield return coroutine;
        NewNovelScreenMgr.instance.gameObject.SetActive(false);// 終わったら小説画面を閉じる
    }

    protected void MsgNovel(string msg, Sprite kao, NewNovelScreenMgr.FaceType faceType = NewNovelScreenMgr.FaceType.Right) {
        Novel(Msg(msg, kao, faceType));
    }
    
    /// <summary>
    /// Plays the messages in order, all with the same face and face side. Because faceType comes
    /// before the params array, a caller passing messages positionally must give faceType as well.
    /// </summary>
    protected void MsgNovel(Sprite kao, NewNovelScreenMgr.FaceType faceType = NewNovelScreenMgr.FaceType.Right, params string[] msgs) {
        Novel(_MsgNovel(faceType, kao, msgs));
    }

    IEnumerator _MsgNovel(NewNovelScreenMgr.FaceType faceType, Sprite kao, string[] msgs) {
        foreach (var msg in msgs) {
            yield return Msg(msg, kao, faceType);
        }
    }

    // ここから下の関数群は単純にNewNovelScreenMgrを非アクティブにしないようにしているだけ
    protected IEnumerator Msg(string msg, Sprite kao = null, NewNovelScreenMgr.FaceType faceType = NewNovelScreenMgr.FaceType.Right, bool closeMsgPanel = true) {
        // Reactivating here keeps the screen shown across consecutive messages, even after an
        // earlier Novel call has closed it. The manager's Msg coroutine is yielded directly, so
        // Unity runs it nested inside the caller.
        NewNovelScreenMgr.instance.gameObject.SetActive(true);
        yield return NewNovelScreenMgr.instance.Msg(msg, kao, faceType, closeMsgPanel);
    }

    protected IEnumerator Seq(Sequence seq) {
        NewNovelScreenMgr.instance.gameObject.SetActive(true);
        // Started through this stage's StartCoroutine and waited on, so the caller resumes only
        // after the sequence coroutine has completed.
        yield return StartCoroutine(NewNovelScreenMgr.instance.Seq(seq));
    }

    protected IEnumerator Anim(Image image, Sprite[] sprites, float dur) {
        NewNovelScreenMgr.instance.gameObject.SetActive(true);
        yield return StartCoroutine(NewNovelScreenMgr.instance.Anim(image, sprites, dur));
    }

    protected IEnumerator Options(params string[] texts) {
        NewNovelScreenMgr.instance.gameObject.SetActive(true);
        // After this returns, the chosen index is read through selectedOptionIndex.
        yield return StartCoroutine(NewNovelScreenMgr.instance.Options(texts));
    }

    // 分かりにくかったらしいので、ラップしてみよう
    protected int selectedOptionIndex {
        get { return NewNovelScreenMgr.instance.selectedOptionIndex; }
    }

    protected void HideMsgPanel() {
        // Hides only the message panel; the novel screen itself stays active.
        NewNovelScreenMgr.instance.msgPanel.SetActive(false);
    }

    protected IEnumerator GetItem(ItemDef itemDef) {
        NewNovelScreenMgr.instance.gameObject.SetActive(true);
        yield return NewNovelScreenMgr.instance.ShowGetItemPanel(itemDef);
    }

    // ゲームオーバー時の暗転演出
    public IEnumerator BlackoutGameOver(StageScreenMgr stageScreenMgr, Ends.EndType endType, IEnumerator callback) {
        // Uses the stageScreenMgr parameter, not the field of the same name. Timeline: the music
        // stops, the filter goes from transparent black to opaque over 2 s and holds for 0.5 s
        // (2.5 s in all), then another track starts before callback runs in the dark.
        App.instance.StopBGM();

        var filterImage = stageScreenMgr.alphaFilter.GetComponent<Image>();

        NewNovelScreenMgr.instance.HideMsgPanel();

        // 暗くしてからシーン遷移
        filterImage.gameObject.SetActive(true);
        // Alpha is set to 0 first so the fade always starts fully transparent, even if the filter
        // was left opaque.
        filterImage.color = new Color32(0, 0, 0, 0);
        var seq = DOTween.Sequence();
        seq.Append(filterImage.DOFade(1f, 2f));
        seq.AppendInterval(0.5f);
        yield return NewNovelScreenMgr.instance.Seq(seq);

        App.instance.PlayBGM(App.instance.sabisiiMuraBGM);
        yield return callback;
        // Hidden again in case callback left a message showing, before the end screen is requested
        // with false as the second argument.
        NewNovelScreenMgr.instance.HideMsgPanel();
        yield return stageScreenMgr.GoToEnd(endType, false);
    }

    /// <summary>
    /// Same fade as BlackoutGameOver, but static, with no music restart and no end transition;
    /// whatever follows the callback is left to the caller.
    /// </summary>
    public static IEnumerator BlackoutClear(StageScreenMgr stageScreenMgr, IEnumerator callback) {
        App.instance.StopBGM();

        var filterImage = stageScreenMgr.alphaFilter.GetComponent<Image>();

        NewNovelScreenMgr.instance.HideMsgPanel();

        // 暗くしてからシーン遷移
        filterImage.gameObject.SetActive(true);
        filterImage.color = new Color32(0, 0, 0, 0);
        var seq = DOTween.Sequence();
        seq.Append(filterImage.DOFade(1f, 2f));
        seq.AppendInterval(0.5f);
        yield return NewNovelScreenMgr.instance.Seq(seq);
        yield return callback;
        NewNovelScreenMgr.instance.HideMsgPanel();
    }
}
