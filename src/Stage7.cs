/*
 * Runs a stage in which the player collects cash and a bone, pays the sister with the cash to
 * revive a witness from the bone, and uses the witness's testimony to accuse the hero. Clicks and
 * drops each start a coroutine through Novel. The int flags carry progress between these
 * coroutines, and OnEnable resets them together with the scene objects. Questioning Monster yields
 * MonsterDef; dropping that on the hero leads to BlackoutClear, which shows EndPanel and then
 * ReviewPanel.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class Stage7 : Stage {
    public Sprite tanteiKao;
    public Sprite zyosyuKao;

    public Sprite higaishaKao;
    public Sprite yuushaKao;
    public Sprite sisterKao;
    public Sprite MonsterKao;


    public ItemDef satutabaDef;
    public ItemDef HoneDef;
    public ItemDef MonsterDef;

    /// <summary>
    /// Set to 1 once the cash has been granted from the pot, so clicking the pot again repeats the
    /// talk without giving a second copy.
    /// </summary>
    public int satutabaflg;
    /// <summary>
    /// Set to 1 when the sister takes the cash; it switches her answer to the bone from refusal to
    /// agreement.
    /// </summary>
    public int honeflg;
    /// <summary>
    /// Set to 1 after the revival plays, so later bone drops cannot replay the animation or show
    /// Monster again.
    /// </summary>
    public int honeflg2;
    public GameObject Hone;
    public GameObject Monster;

    public GameObject EndPanel;
    public GameObject ReviewPanel;

    public Image fukkatu;
    public RectTransform maou;
    public Sprite[] fukkatuSprites;

    /// <summary>
    /// Restores the starting layout on each enable: bone visible, Monster and both end panels
    /// hidden, all flags cleared.
    /// </summary>
    void OnEnable()
    {
        satutabaflg = 0;
        honeflg = 0;
        honeflg2 = 0;
        Hone.SetActive(true);
        Monster.SetActive(false);
        EndPanel.SetActive(false);
        ReviewPanel.SetActive(false);
    }

    public void OnClickHigaisha()
    {
        Novel(ClickHigaisha());
    }
    IEnumerator ClickHigaisha()
    {
        yield return Msg("見てくれ、この壺･･･割られてるだろ？しかも、中にしまっておいた薬草がなくなってたんだ･･･", higaishaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("一体誰がこんなことを･･･あんた探偵なのか！？頼む！！犯人を捜してくれ！！報酬なら払う！！", higaishaKao, NewNovelScreenMgr.FaceType.Left);

    }

    public void OnClicktubo()
    {
        Novel(Clicktubo());
    }
    IEnumerator Clicktubo()
    {
        yield return Msg("中に札束が入ってるぞ", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("どうするつもりですか？", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("もらっておこう。報酬として。さっき払うっていってたし", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        if (satutabaflg == 0)
        {
            yield return GetItem(satutabaDef);
            satutabaflg = 1;
        }

    }
    public void OnClickYuusha()
    {
        Novel(ClickYuusha());
    }
    IEnumerator ClickYuusha()
    {
        yield return Msg("なに？壺を割って、薬草を盗んだ犯人だって？おいおい、まさか俺を疑ってるんじゃないだろうな･･･俺は勇者だぜ？", yuushaKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("そ、そんなことするわけないじゃないか。ちょうどさっきモンスターを倒したけど薬草だって使ってないぜ？", yuushaKao, NewNovelScreenMgr.FaceType.Left);

    }
    public void OnClickHone()
    {
        Novel(ClickHone());
    }
    IEnumerator ClickHone()
    {
        yield return Msg("どうやらモンスターの遺体のようだ･･･もしかしたらこれが何かの証拠･･･いや承認になってくれるかもしれない･･･", tanteiKao, NewNovelScreenMgr.FaceType.Left);
        yield return GetItem(HoneDef);
        Hone.SetActive(false);
    }
    public void OnClickSister()
    {
        Novel(ClickSister());
    }
    IEnumerator ClickSister()
    {
        yield return Msg("信じる者は救われまーす。死者をよみがえらせまーす", sisterKao, NewNovelScreenMgr.FaceType.Left);
    }

    public void OnDropsister()
    {
        Novel(Dropsister());
    }

    IEnumerator Dropsister()

    {
        // One handler checks both items, bone first and cash second; a single drop can enter
        // either branch, depending on which item UseItem accepts.
        bool hone = stageScreenMgr.UseItem(HoneDef.itemName);



        if (hone)

        {
            // With honeflg at 0 she only refuses. The revival needs the cash dropped first,
            // because that drop sets honeflg to 1, and the bone dropped afterwards.
            if (honeflg == 0)
            {

                yield return Msg("これはモンスターですね！！こんなものをよみがえらせようとは恐ろしいでーす！！", sisterKao, NewNovelScreenMgr.FaceType.Left);

            }

            else if (honeflg == 1)
            {

                yield return Msg("仕方ないですね、内緒にしてくださいでーす", sisterKao, NewNovelScreenMgr.FaceType.Left);

                if (honeflg2 == 0)
                {
                    yield return Msg("もちろんですよ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
                    yield return new WaitForSeconds(0.5f);
                    // Fades the maou image to full alpha over 2 seconds. The sequence is not
                    // awaited, so it runs alongside the sound and the frame animation below.
                    DOTween.Sequence().Append(maou.GetComponent<Image>().DOFade(1f, 2f)).Play();
                    App.instance.PlaySE(App.instance.kaifukuSE);
                    fukkatu.gameObject.SetActive(true);
                    // Anim is awaited, so fukkatu is hidden and Monster is shown only after
                    // fukkatuSprites has finished playing.
                    yield return Anim(fukkatu, fukkatuSprites, 0.06f);
                    fukkatu.gameObject.SetActive(false);
                    Monster.SetActive(true);
                    honeflg2 = 1;
                }



            }
        }

        // The cash check runs after the bone branch, so the honeflg it sets affects only the next
        // drop, not this one.
        bool satutaba = stageScreenMgr.UseItem(satutabaDef.itemName, true);

        if (satutaba)
        {
            yield return Msg("これは･･･！！寄付として受け取っておきまーす。", sisterKao, NewNovelScreenMgr.FaceType.Left);
            honeflg = 1;
        }
    }
    public void OnClickMonster()
    {
        Novel(ClickMonster());
    }
    IEnumerator ClickMonster()
    {
        yield return Msg("こ、ここは･･･？俺は生き返ったのか？", MonsterKao, NewNovelScreenMgr.FaceType.Left);
        yield return Msg("よく生き返ってくれた。君にちょっと話をききたいんだが･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
        yield return Msg("命の恩人の頼みだ･･･なんでもきいてくれ", MonsterKao, NewNovelScreenMgr.FaceType.Left);
        yield return Options(new[]
             {
                "君を倒したのは誰？",
                "スリーサイズは？",
                "彼氏はいますか？",
            });
        HideMsgPanel();

        // Loops while the inherited selectedOptionIndex is 0, 1 or 2; the index is re-read after
        // each Options call. Choices 1 and 2 play their lines and offer the same three options
        // again, and any other index leaves the loop without an item.
        while(selectedOptionIndex == 0 || selectedOptionIndex == 1 || selectedOptionIndex == 2)
        {
            if (selectedOptionIndex == 0)
            {
                yield return Msg("俺を倒したのは勇者だよ･･･、もう少しで勝てそうだったんだが･･･", MonsterKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("あいつ薬草を使って回復しやがって、ずるいよなほんと", MonsterKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("これは･･･！さっきの勇者の発言と矛盾する。つまり、勇者は嘘をついていたということだ･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
                yield return Msg("嘘をつく必要があるということは！", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("なにかやましいことがあったということだ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
                // Only the first option grants MonsterDef, then hides Monster and leaves the
                // coroutine, so the testimony can be taken only once.
                yield return GetItem(MonsterDef);
                Monster.SetActive(false);
                yield break;
            }

            else if(selectedOptionIndex == 1)
            {
                yield return Msg("な、なんでそんなこと聞いてくれるだよ", MonsterKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("私にもわからない", tanteiKao, NewNovelScreenMgr.FaceType.Right);
                yield return Options(new[]
                {
                "君を倒したのは誰？",
                "スリーサイズは？",
                "彼氏はいますか？",
                });
            }
            else if(selectedOptionIndex == 2)
            {
                yield return Msg("さっきそれ勇者にも聞かれたよ、きもって言ったら戦闘が始まってさ･･･", MonsterKao, NewNovelScreenMgr.FaceType.Left);
                yield return Msg("勇者ひどいな", tanteiKao, NewNovelScreenMgr.FaceType.Right);
                yield return Options(new[]
                {
                "君を倒したのは誰？",
                "スリーサイズは？",
                "彼氏はいますか？",
                 });
            }

        }




    }
    public void OnDropyuusha()
    {
        Novel(Dropyuusha());
    }
    IEnumerator Dropyuusha()
    {
        bool monster = stageScreenMgr.UseItem(MonsterDef.itemName);
        if (monster)
        {
            yield return Msg("勇者さん、この方と戦闘する際にあなた薬草を使いましたね？", tanteiKao, NewNovelScreenMgr.FaceType.Left);
            yield return Msg("な、なんで生き返ってるんだ！！ちくしょう！！まさか、ばれるなんて！", yuushaKao, NewNovelScreenMgr.FaceType.Right);
            // Passes this stage's BlackoutClear coroutine, together with stageScreenMgr, to the
            // static Stage.BlackoutClear and waits for it.
            yield return Stage.BlackoutClear(stageScreenMgr, BlackoutClear());
            yield break;
        }
    }

    IEnumerator BlackoutClear()
    {


        yield return Msg("勇者は牢屋に連れて行かれた。", null, NewNovelScreenMgr.FaceType.None);
        yield return Msg("勇者なんだし壺割って薬草とったぐらい大目にみてくれてもいいじゃない？とぼやいていたそうだ", null, NewNovelScreenMgr.FaceType.None);
        // Pauses one second after the last narration before showing EndPanel, then three more
        // seconds before ReviewPanel.
        yield return new WaitForSeconds(1);
        EndPanel.SetActive(true);
        yield return new WaitForSeconds(3);
        ReviewPanel.SetActive(true);
        yield break;
    }

}
