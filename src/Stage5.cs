/*
 * Runs one mystery stage as a set of click and drop handlers. Each handler passes a coroutine to
 * the inherited Novel, and the dialogue plays as a chain of awaited Msg steps. The only scene
 * state is the Takee object: OnEnable shows it, clicking it grants TakeDef and hides it, and
 * dropping that item on Hime or on takenoko is checked through stageScreenMgr.UseItem. Only the
 * takenoko drop ends the stage.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Stage5 : Stage {
    public Sprite himeKao;
    public Sprite kinokoKao;
    public Sprite marioKao;
    public Sprite ruiziKao;
    public Sprite takenokoKao;
    public Sprite tanteiKao;

    public ItemDef TakeDef;
    /// <summary>
    /// Scene object for the collectible item; whether it is active is the only sign that the item
    /// can still be picked up.
    /// </summary>
    public GameObject Takee;


    /// <summary>
    /// Runs on every enable, so the pickup is visible again when the stage is re-entered, even
    /// after an earlier visit hid it.
    /// </summary>
    void OnEnable() {
        Takee.SetActive(true);

    }

    public void OnClickHime()
    {
        Novel(ClickHime());
    }

    IEnumerator ClickHime()
    {

        yield return Msg("朝起きたら、うちの家臣のキノコがこんな風になってたのよ･･･", himeKao, NewNovelScreenMgr.FaceType.Left);

    }
    public void OnClickKinoko1()
    {
        Novel(ClickKinoko1());
    }

    IEnumerator ClickKinoko1()
    {

        yield return Msg("ここはキノコランドだよ。容疑者は右に行ったら集められてるよ", kinokoKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnClickKinoko2()
    {
        Novel(ClickKinoko2());
    }

    IEnumerator ClickKinoko2()
    {

        yield return Msg("あいつは真っ白なキノコになったのさ、真っ白にな", kinokoKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnClickKinoko3()
    {
        Novel(ClickKinoko3());
    }

    IEnumerator ClickKinoko3()
    {

        yield return Msg("姫はいつも誰かにさらわれて迷惑かけてるから、きっとそれが原因だよ", kinokoKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnClickKinoko4()
    {
        Novel(ClickKinoko4());
    }

    IEnumerator ClickKinoko4()
    {

        yield return Msg("僕の見立てだと、犯人はこの中にいる。･･･言ってみたかっただけだよ", kinokoKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnClickTake()
    {
        Novel(ClickTake());
    }

    IEnumerator ClickTake()
    {
        // GetItem is awaited first, so the pickup is hidden only after the grant step finishes;
        // hiding it also stops a second click from granting the item again.
        yield return GetItem(TakeDef);
        Takee.SetActive(false);
      

    }

    public void OnDropHime()
    {
        Novel(DropHime());
    }

    IEnumerator DropHime()
    {
        // When UseItem returns false the coroutine ends without any dialogue. Hime only reacts to
        // the item; she never clears the stage.
        bool take = stageScreenMgr.UseItem(TakeDef.itemName);

        if (take)
        {

            yield return Msg("それは竹！？キノコランドにそんなものがあるなんて･･･", himeKao, NewNovelScreenMgr.FaceType.Left);

            yield return Msg("キノコランドでは竹の使用や入手は禁じられてます", himeKao, NewNovelScreenMgr.FaceType.Left);

            yield break;
        }

    }

    public void OnClickMario()
        {
            Novel(ClickMario());
        }    

    IEnumerator ClickMario()
    {

            yield return Msg("俺の名はハイカンコウ、しょっちゅうさらわれる姫を助けてたおかげで婚期は逃したせいで独身", marioKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("しかもたいした報酬もないし、良いこと一つもない人生だったぜ･･･", marioKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("姫に恨みがあるかだって？あるにきまってるだろ。顔が桃にされたって聞いていい気味だぜ", marioKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnClickruizi()
    {
        Novel(Clickruizi());
    }

    IEnumerator Clickruizi()
    {
        yield return Msg("俺が姫様に恨み？そんなのあるわけないだろ", ruiziKao, NewNovelScreenMgr.FaceType.Left);
    }

       public void OnClicktakenoko()
    {
        Novel(Clicktakenoko());
    }

    IEnumerator Clicktakenoko()
    {
        yield return Msg("キノコに恨みなんてないたけよ。タケノコ最高たけ！", takenokoKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnDroptakenoko()
    {
        Novel(Droptakenoko());
    }

    IEnumerator Droptakenoko()

    {
        // Same UseItem check as DropHime, so the item can be shown to either character, but only
        // this branch ends the stage.
        bool take = stageScreenMgr.UseItem(TakeDef.itemName);



        if (take)

        {
            yield return Msg("それは･･･なんたけ？", takenokoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("これは犯行に使われた竹だ。キノコランドで竹を持ち込めるのはタケノコのお前だけだ！", tanteiKao, NewNovelScreenMgr.FaceType.Right);          
            yield return Msg("ばれちゃしかたないたけ！", takenokoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("私はもう何十年も続くとある深い因縁により、タケノコ派から送られた暗殺者たけ！", takenokoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("私を捕まえてもまた第二第三のタケノコ派がキノコ共を滅ぼすまでやってくるたけよ･･･！", takenokoKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
            // A null sprite with FaceType.None shows the closing line as narration with no
            // portrait.
            yield return Msg("キノコとタケノコ･･･派閥の違いによって起きた悲劇、いつまでこんな争いが続くのだろうか･･･", null, NewNovelScreenMgr.FaceType.None);
            // Because each Msg above is awaited in order, StageClear runs only after the player
            // has stepped through every line.
            stageScreenMgr.StageClear();
            yield break;
        }

    }

}
