/*
 * Scripts a detective scene: an opening dialogue plays, then clicks and item drops on scene
 * objects each start a dialogue coroutine through Novel. Clicking the stain grants the coin item.
 * Dropping a coin back on the stain sets shimimiseta and reveals three suspects, after which
 * OnView plays their introduction once. Each suspect must first be questioned by a click, which
 * sets that suspect's flag, before a coin drop on them counts as an accusation; two accusations
 * lead to end screens and one clears the stage. The slime, merchant and sword handlers use the
 * same coin item, and OnEnable resets this state each time the stage is enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stage1が表すクラスです。
/// </summary>
public class Stage1 : Stage
{
    // パブリック変数

    public GameObject kuroshimi;
    public GameObject hannnin;
    public GameObject ika;
    public GameObject panthu;
    public ItemDef coinDef;

    // スライムのスプライトたち
    public Sprite normalSlimeSprite;
    public Sprite attackedSlimeSprite;

    public Sprite tanteiKao;
    public Sprite zyosyuKao;
    public Sprite hannninKao;
    public Sprite ikaKao;
    public Sprite panthuKao;
    public Sprite higaishaKao;
    public Sprite slime1Kao;
    public Sprite slime2Kao;
    public Sprite bukiyaKao;


    public Sprite[] slashes; // 切るモーション用のスプライト（なんで複数必要かっていうと、剣を振る動作をするのに連続したスプライトが必要だから
    public Sprite Kaonashi;
    public RectTransform maouSlime;
    /// <summary>
    /// Filled from maouSlime on the first enable and reused afterwards, so the growth applied by
    /// ClickMaouSlime is undone on later enables.
    /// </summary>
    private Vector3? originalMaouSlimeScale;
    private bool dragSetumei;
    private bool boughtDokukesi;
    private bool shimimiseta;
    private bool ikaflg;
    private bool hanninflg;
    private bool panthuflg;
    /// <summary>
    /// Stays 0 until OnView has played the suspects' introduction, then becomes 1; it is reset to 0
    /// on enable.
    /// </summary>
    private int flgview;

    public Image marchantCoin; // 消えたり現れたりするコインのスプライト
    /// <summary>
    /// Counts the coins the merchant has accepted since the last enable; the sword appears only
    /// when this count reaches 1.
    /// </summary>
    private int consumedCoin; // 消費したコインの個数

    public Image sword;
    /// <summary>
    /// Set once the merchant hands over the sword; after that, ClickMarchant plays no dialogue.
    /// </summary>
    private bool showedSword;

    void OnEnable()
    {
        // Resets all per-play state so that a replay after an end screen starts fresh. The
        // suspects stay hidden until the stain is shown again.
        flgview = 0;
        shimimiseta = false;
        ikaflg = false;
        hanninflg = false;
        panthuflg = false;
        consumedCoin = 0;
        hannnin.SetActive(false);
        ika.SetActive(false);
        panthu.SetActive(false);
        // The first enable records the slime's starting scale; later enables restore it, because
        // ClickMaouSlime grows the slime to a scale of one.
        if (!originalMaouSlimeScale.HasValue)
        {
            originalMaouSlimeScale = maouSlime.localScale;
        }
        else
        {
            maouSlime.localScale = originalMaouSlimeScale.Value;
        }

        // 戦闘終了したら復活する
        var background = transform.GetChild(0);
        // Reactivates every child of the first child and restores full opacity, undoing fades and
        // deactivations such as those ClickSlime leaves behind. TapArea images are skipped so they
        // keep their own alpha.
        for (var i = 0; i < background.childCount; ++i)
        {
            var child = background.GetChild(i);
            child.gameObject.SetActive(true);
            var image = child.GetComponent<Image>();
            if (image != null && image.name != "TapArea")
            {
                Globals.SetAlpha(image, 1f);
            }
            // Each child named Slime gets its normal sprite back and its Slash child hidden, which
            // is the state ClickSlime expects to start from.
            if (child.name == "Slime")
            {
                child.GetComponent<Image>().sprite = normalSlimeSprite;
                child.transform.Find("Slash").gameObject.SetActive(false);
            }
        }
        dragSetumei = false;
        // The sword starts hidden and at alpha 0, so the fade in DropAtMarchant runs from 0 to 1.
        sword.gameObject.SetActive(false);
        Globals.SetAlpha(sword, 0f);
        showedSword = false;
    }

    /// <summary>
    /// シーン開始時の最初のコメントを設定します。
    /// </summary>
    public override void OnStart()
    {
        Novel(Op());
    }

    System.Collections.IEnumerator Op()
    {
        yield return Msg("ここが犯行現場か・・・被害は？", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("えーと、いくつかの金品、あとは下着ですね", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("なるほど・・・、金品はカモフラージュの可能性があるな、犯人の本当の目的は下着だろう。容疑者は？", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("はい！　そこらへんの道に歩いていた不審者と、被害者女性の知人の中で下着を盗みそうなやつを連れ来ました", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("なるほど、さすが助手だ、あとは証拠を探し出して犯人に突きつければ、事件解決だ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("はい！", zyosyuKao, NewNovelScreenMgr.FaceType.Right);

        yield break;
    }

    public void OnClickShimi()
    {
        Novel(ClickShimi());
    }

    // シミをクリックしてアイテム入手
    System.Collections.IEnumerator ClickShimi()
    {
        yield return Msg("このしみはなんでしょう？", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("ふむ・・・黒いな何かの液体の跡のようだが？", tanteiKao, NewNovelScreenMgr.FaceType.Left);

        // The stain stays shown: the coin is dropped on it next.
        yield return GetItem(coinDef);

        // The drag-and-drop hint is shown only once per enable; ClickCoin shares the same
        // dragSetumei flag.
        if (!dragSetumei)
        {
            yield return Msg("アイテムはドラッグ・アンド・ドロップで使うことができるぞ。", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
            dragSetumei = true;
        }
    }

    System.Collections.IEnumerator DropShimi()
    {
        // Consumes a coin through the stage manager. If UseItem reports false, the drop ends with
        // no dialogue and no change of state.
        var used = stageScreenMgr.UseItem(coinDef.itemName, boughtDokukesi);
        if (!used)
        {
            yield break;
        }
        if (!boughtDokukesi) {
            yield return Msg("こころあたりはありますか？　最近こういったシミが残るようなことをしたことは？", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("まったくありません。昨日までなかったのに", higaishaKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("なるほど、つまりこれは犯人が残したダイイングメッセージというわけか", tanteiKao, NewNovelScreenMgr.FaceType.Left);

            yield return Msg("先生、ダイイングメッセージは被害者が死の間際残すものなので、それは意味が間違ってます", zyosyuKao, NewNovelScreenMgr.FaceType.Right);

            yield return Msg("そ、そんなことぐらい知ってるんだからねっ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);

            // The flag must be set before ShimiCheck, which shows the suspects only when it is
            // true; OnView also waits on this flag.
            shimimiseta = true;
            ShimiCheck();
            yield break;
        }
        // This branch sets the flag without calling ShimiCheck, so the suspects are not revealed
        // here, although OnView can still play the introduction.
        this.shimimiseta = true;
    }

    public void OnDropShimi()
    {
        Novel(DropShimi());
    }

    
    private void ShimiCheck() {
        
        // Activates the three suspect objects; OnEnable hides them again on every enable.
        if(shimimiseta == true){
            hannnin.SetActive(true);
            ika.SetActive(true);
            panthu.SetActive(true);
        }
        
    }

    // スライムをクリックしてやっつける
    System.Collections.IEnumerator ClickSlime(GameObject slime)
    {
        // The hit sprite goes in first so the slash plays over it. The order is: sound, slash
        // frames with 0.02 as the duration argument, slash hidden, a 0.5 s fade to alpha 0, then
        // the slime deactivated. OnEnable reverses all of this.
        var image = slime.GetComponent<Image>();
        image.sprite = attackedSlimeSprite;

        // 切るエフェクト出して、フェードアウトさせて、切るエフェクト消す
        App.instance.PlaySE(App.instance.kendeKiruSE);
        var slash = slime.transform.Find("Slash").GetComponent<Image>();
        slash.gameObject.SetActive(true);
        yield return Anim(slash, slashes, 0.02f);
        slash.gameObject.SetActive(false);
        var seq = DOTween.Sequence();
        seq.Append(image.DOFade(0f, 0.5f));
        yield return Seq(seq);
        slime.SetActive(false);
    }

    public void OnClickSlime(GameObject slime)
    {
        Novel(ClickSlime(slime));
    }

    // コインをクリックしてアイテム入手
    System.Collections.IEnumerator ClickCoin(GameObject coin)
    {
        // Deactivated before the pickup panel opens, so the coin vanishes at once and one coin
        // object yields one item.
        coin.SetActive(false);

        yield return GetItem(coinDef);

        if (!dragSetumei) {
            yield return Msg("アイテムはドラッグ・アンド・ドロップで使うことができるぞ。", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
            dragSetumei = true;
        }
    }

    public void OnClickCoin(GameObject coin)
    {
        Novel(ClickCoin(coin));
    }

    // 魔王を殺ると
    System.Collections.IEnumerator ClickMaouSlime()
    {
        yield return Msg("俺がただのスライムだと思ったか？", slime2Kao, NewNovelScreenMgr.FaceType.Right);
        // A short pause, then maouSlime tweens from its enabled scale to (1,1,1) over 0.5 s.
        yield return new WaitForSeconds(0.2f);
        // じわじわ大きくして
        yield return Seq(DOTween.Sequence().Append(maouSlime.DOScale(Vector3.one, 0.5f)));
        // バリイイン！
        App.instance.PlaySE(App.instance.naguruSE);
        // The shake is started with Play() and not waited for, so it runs alongside the next
        // message.
        GetComponent<RectTransform>().DOShakePosition(1f).Play();

        yield return Msg("馬鹿め、俺のレベルは魔王を超えている！", slime2Kao, NewNovelScreenMgr.FaceType.Right);
        // Ends the stage on the SLIME_TUYOI end, with true as the second argument.
        yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_TUYOI, true);
    }

    public void OnClickMaouSlime()
    {
        Novel(ClickMaouSlime());
    }

    System.Collections.IEnumerator ClickMarchant() {
        
        // Once the sword has been given, a merchant click runs an empty script, and Novel still
        // closes the novel screen afterwards.
        if (showedSword) {
            yield break;
        }
        yield return Msg("お金持ってきたら聖剣売ってやるぜ。", bukiyaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("何？勇者として魔王を倒すのに必要だって？", bukiyaKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("そんなの知るかよ。かね持ってこい、かねぇ！", bukiyaKao, NewNovelScreenMgr.FaceType.Left);
    }

    public void OnClickMarchant()
    {
        Novel(ClickMarchant());
    }

    // マーチャントにコインをドロップしたときの処理（1回目の取引の場合剣が出現する
    System.Collections.IEnumerator DropAtMarchant()
    {
        var used = stageScreenMgr.UseItem(coinDef.itemName, true);
        if (!used)
        {
            yield break;
        }

        // Trace: the first accepted coin makes consumedCoin 1 and takes the sword branch; a second
        // makes it 2 and only plays the coin fade.
        consumedCoin++;

        // The coin image snaps to full alpha, holds for 0.25 s, then fades to 0 over 0.75 s. The
        // callback at the end turns off the stage manager's top-level filter. Each branch below
        // waits on this sequence through Seq.
        Globals.SetAlpha(marchantCoin, 1f);
        var seq = DOTween.Sequence();
        seq.AppendInterval(0.25f);
        seq.Append(marchantCoin.DOFade(0, 0.75f));

        seq.AppendCallback(() =>
        {
            stageScreenMgr.SetEnabledTopLevelFilter(false);
        });


        if (consumedCoin == 1)
        {
            // Set before the tweens run, so a merchant click during the handover already gets the
            // empty script.
            showedSword = true;

            yield return Seq(seq);
            yield return Msg("へへ、それでいいんだよ、ほれこの剣くれてやるよ。", bukiyaKao, NewNovelScreenMgr.FaceType.Right);

            seq = DOTween.Sequence();
            // The sword is activated in a callback at the start of this sequence, then fades from
            // the 0 alpha set in OnEnable up to 1 over 1 s.
            seq.AppendCallback(() =>
            {
                sword.gameObject.SetActive(true);
            });
            seq.Append(sword.DOFade(1f, 1f));

            yield return Seq(seq);
            yield break;
        }

        yield return Seq(seq);
    }

    // コインをドロップ
    public void OnDropAtMarchant()
    {
        Novel(DropAtMarchant());
    }

    /// <summary>
    /// Introduces the suspects; OnView starts it at most once per enable.
    /// </summary>
    System.Collections.IEnumerator HanninToujou() {
        yield return Msg("こいつらが容疑者か。全員見事に怪しい・・・",tanteiKao,NewNovelScreenMgr.FaceType.Right);
        yield return Msg("全員何か余罪がありそうな雰囲気ですね", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("しかし、真犯人は一人！さぁ、犯人に証拠をつきつけるぞ！", tanteiKao, NewNovelScreenMgr.FaceType.Right);
    }

    System.Collections.IEnumerator Clickika()
    {
        yield return Msg("なにイカ？",ikaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("この顔・・・イカスミが出てきそうだ。現場の黒いシミはこいつがのこしたものでは？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("違うイカ！イカスミなんか出ないイカ！", ikaKao, NewNovelScreenMgr.FaceType.Left);

        // Set only after the whole interrogation has played; until then, Dropika ignores drops.
        ikaflg = true;
    }

    public void OnClickika()
    {
        Novel(Clickika());
    }

    System.Collections.IEnumerator Dropika()
    {
       
        // An accusation needs a prior interrogation. Without one the drop ends here, before
        // UseItem, so no coin is consumed.
        if (ikaflg == false)
        {
            yield break;
        }

        var used = stageScreenMgr.UseItem(coinDef.itemName, boughtDokukesi);
        if (!used)
        {
            yield break;
        }

       
        // When this branch runs, accusing this suspect ends the stage on the SLIME_TUYOI end. When
        // boughtDokukesi is true, the coin is spent and nothing follows.
        if (!this.boughtDokukesi) {
            yield return Msg("お前が犯人だ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("えぇ！？", ikaKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("現場に残っていたのはお前のイカスミに違いない！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("そんな、馬鹿な！違いますイカ！", ikaKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("うるさいぞ！ンナコ探偵が犯人っていったらお前が犯人なんだよ！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("ンナコ探偵がいうなら間違いない",tanteiKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("こうしてイカは無実の罪で警察へ連行されていきました。", Kaonashi, NewNovelScreenMgr.FaceType.Right);
            yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_TUYOI, true);
            yield break;
        }
    }

    public void OnDropika()
    {
        Novel(Dropika());
    }

    System.Collections.IEnumerator Clickpanthu()
    {
        yield return Msg("困ったな。いったい何の根拠があって、俺を下着泥棒だなんて･･･", panthuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("ふむ、君頭にかぶってるパンツはなんだね？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("え！？何のことですか？",panthuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("今かぶってるじゃないか",tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("これは被害者女性の報告にあったパンツと一致してます！",zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("はわわ",panthuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("これはこいつが犯人ですね！馬鹿なやつだ！盗んだパンツをかぶってくるなんて！",zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("まぁ、まてこれは真犯人の罠だ",tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("え？",zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("どんなバカでもさすがに盗んだパンツをかぶってくる犯人はいない。",tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("これはおそらく真犯人がこいつに罪をかぶせるためにきづかないうちにかぶらされたんだよ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("なるほど！さすがンナコ探偵！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
        // Set at the end of the exchange; this unlocks Droppanthu.
        panthuflg = true;
    }

    public void OnClickpanthu() {
        Novel(Clickpanthu());
    }

    System.Collections.IEnumerator Droppanthu()
    {
        // Same gate as Dropika: without the interrogation, the drop does nothing and consumes no
        // coin.
        if (panthuflg == false)
        {
            yield break;
        }

        var used = stageScreenMgr.UseItem(coinDef.itemName, boughtDokukesi);
        if (!used)
        {
            yield break;
        }
        
       
        // Leads to the SLIME_POISON end. When boughtDokukesi is true, the coin is spent and
        // nothing follows.
        if (!boughtDokukesi) {
            yield return Msg("犯人はお前だ！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("えぇ！？そんな・・・", panthuKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("お前はバカだから、パンツをかぶったまま容疑者として連れてこられてしまったんだ！間違いない！", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("違います！", panthuKao, NewNovelScreenMgr.FaceType.Right);
            yield return Msg("うるさいぞ！ンナコ探偵が犯人っていったらお前が犯人なんだよ！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("こうしてパンツをかぶっていた男は無実の罪で警察へ連れて行かれました。", Kaonashi, NewNovelScreenMgr.FaceType.Right);
            yield return stageScreenMgr.GoToEnd(Ends.EndType.SLIME_POISON, true);
            yield break;
        }
    }

    public void OnDroppanthu() {
        Novel(Droppanthu());
    }

    System.Collections.IEnumerator Clickhannin()
    {
        yield return Msg("なんですかいきなり・・・人を連れてきて。私のどこが怪しいっていうんだ！いい迷惑だ！！", hannninKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("しかしね、あなたはどうみても怪しい、なぜそんなに全身真っ黒なんですか？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("生まれつきそういう体質なんだよ！たっく、こんなところにいられるか！俺は自分の家に帰る！！", hannninKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("今逃げればお前を犯人とみなす", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("ちくしょう！！なんでおれがこんな目に！全身黒いだけなのに！！", hannninKao, NewNovelScreenMgr.FaceType.Left);
        // Unlocks Drophannin once the exchange has finished.
        hanninflg = true;
    }

    public void OnClickhannin()
    {
        Novel(Clickhannin());
    }



    System.Collections.IEnumerator Drophannin()
    {
        
        // Same gate as the other suspects: the drop counts only after Clickhannin has run to
        // completion.
        if (hanninflg == false)
        {
            yield break;
        }
        
        var used = stageScreenMgr.UseItem(coinDef.itemName, boughtDokukesi);
        if (!used)
        {
            yield break;
        }
        
        if (!boughtDokukesi)
        {
            yield return Msg("お前が犯人だ！",tanteiKao,NewNovelScreenMgr.FaceType.Left);
            yield return Msg("なんだって！？なんの証拠があって･･･",hannninKao,NewNovelScreenMgr.FaceType.Right);
            yield return Msg("それは現場にのこっていた、この黒いシミが表している！",tanteiKao,NewNovelScreenMgr.FaceType.Left);
            yield return Msg("そ、それがなんだっていうんだ", hannninKao,NewNovelScreenMgr.FaceType.Right);
            yield return Msg("お前の全身真っ黒な体･･･体に黒い塗料を塗っているな、だから一部はがれてきているんだ。",tanteiKao,NewNovelScreenMgr.FaceType.Left);
            yield return Msg("お前は夜に紛れてパンツを盗むために、全身に黒い塗料を塗ってカムフラージュしたに違いない！",tanteiKao,NewNovelScreenMgr.FaceType.Left);
            yield return Msg("な、なぜそれが･･･",hannninKao,NewNovelScreenMgr.FaceType.Right);
            yield return Msg("わからないとでも思ったか！", tanteiKao,NewNovelScreenMgr.FaceType.Left);
            yield return Msg("くっ･･･あの漫画で犯人はいつも黒かったから･･･絶対ばれないと思ったのに･･･",hannninKao,NewNovelScreenMgr.FaceType.Right);
            // The only call to StageClear in this class; it requires this suspect to have been
            // questioned and a coin to have been used on him.
            this.stageScreenMgr.StageClear();
            yield break;
        } 

    }


    public void OnDrophannin() {
        Novel(Drophannin());
    }

    /// <summary>
    /// The index argument is not used here. Nothing happens until the stain has been shown; after
    /// that, the first call plays the suspects' introduction, and flgview blocks repeats until the
    /// next enable.
    /// </summary>
    public override void OnView(int index) {
        if (!this.shimimiseta)
        {
            return;
        }
        
        if (flgview == 0)
        {
            Novel(HanninToujou());
            flgview = 1;
        }
    }
}
