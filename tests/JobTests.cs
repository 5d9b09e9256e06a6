/*
 * Each test starts a Play, at stage 1 or at the stage number given, and sends commands: click,
 * drop, left or right, tap, or an option number. It then checks the printed output, the held
 * items, which objects are shown and the current stage. Outputs are checked by line counts and by
 * fragments that must appear in order, so an added or changed line of dialogue breaks them. After
 * an ending, tap restarts the same stage, with items and objects back where they started.
 */
using Xunit;

/// <summary>One test for each job of the game, played with the player's commands.</summary>
public class JobTests {
    [Fact]
    public void Stage1TheTheftSolved() {
        var play = new Play();
        var opening = play.start + play.Do();
        Assert.Equal(6, Play.Lines(opening));
        Play.InOrder(opening, "[left tanteiKao] ここが犯行現場か・・・被害は？", "[right zyosyuKao] えーと", "[left tanteiKao]", "[right zyosyuKao]", "[left tanteiKao]", "[right zyosyuKao] はい！");
        var stain = play.Do("click kuroshimi");
        Assert.Equal(3, Play.Lines(stain));
        Play.InOrder(stain, "このしみはなんでしょう？", "item panel: coin", "アイテムはドラッグ・アンド・ドロップで使うことができるぞ。");
        Assert.Equal(2, Play.Lines(play.Do("click kuroshimi")));
        Assert.Equal(5, Play.Lines(play.Do("drop coin kuroshimi")));
        Assert.True(play.Shown("hannnin") && play.Shown("ika") && play.Shown("panthu"));
        Assert.Contains("こいつらが容疑者か", play.Do("right"));
        Assert.Equal(0, Play.Lines(play.Do("left", "right")));
        // A suspect not yet questioned takes no drop, and the coin stays.
        Assert.Equal(0, Play.Lines(play.Do("drop coin hannnin")));
        Assert.Equal(new[] { "coin", "coin" }, play.Items);
        Assert.Equal(3, Play.Lines(play.Do("click ika")));
        Assert.Equal(12, Play.Lines(play.Do("click panthu")));
        Assert.Equal(5, Play.Lines(play.Do("click hannnin")));
        var clear = play.Do("drop coin hannnin");
        // Stage1 is hidden before Stage2 is shown, and Stage2's opening line follows at once.
        Play.InOrder(clear, "お前が犯人だ！", "絶対ばれないと思ったのに", "Stage1 hidden", "Stage2 shown", "僕のプリンがなーい");
        Assert.IsType<Stage2>(play.Stage);
    }

    [Fact]
    public void Stage1TheWrongAccusations() {
        var play = new Play();
        var ika = play.Do("click kuroshimi", "drop coin kuroshimi", "click ika", "drop coin ika");
        // A wrong accusation fades in AlphaFilter and plays sabisiiMuraBGM before the ending
        // shows.
        Play.InOrder(ika, "こうしてイカは無実の罪で警察へ連行されていきました。", "AlphaFilter alpha 0 -> 1", "play sabisiiMuraBGM", "ending: SLIME_TUYOI");
        play.Do("tap");
        // After the restart tap, the stage is back at its start: the suspects are hidden again and
        // no items are held.
        Assert.IsType<Stage1>(play.Stage);
        Assert.True(play.Shown("kuroshimi"));
        Assert.False(play.Shown("hannnin") || play.Shown("ika") || play.Shown("panthu"));
        Assert.Empty(play.Items);
        var panthu = play.Do("click kuroshimi", "drop coin kuroshimi", "click panthu", "drop coin panthu");
        Play.InOrder(panthu, "こうしてパンツをかぶっていた男は無実の罪で警察へ連れて行かれました。", "ending: SLIME_POISON");
    }

    [Fact]
    public void Stage1TheSlimeTheMerchantAndTheSword() {
        var play = new Play();
        var slime = play.Do("click Slime");
        // The slash runs through the three frames that Scene.Fill made for the sprite array, then
        // the slime fades out and hides.
        Play.InOrder(slime, "play kendeKiruSE", "Slime sprite attackedSlimeSprite", "Slash sprite slashes1", "Slash sprite slashes3", "Slime alpha 1 -> 0", "Slime hidden");
        play.Do("click Coin");
        Assert.Equal(new[] { "coin" }, play.Items);
        Assert.Equal(3, Play.Lines(play.Do("click Marchant")));
        var sword = play.Do("drop coin Marchant");
        Assert.Empty(play.Items);
        // The coin is used up by the drop, so the empty inventory prints before the merchant
        // speaks and the sword fades in.
        Play.InOrder(sword, "inventory: (empty)", "ほれこの剣くれてやるよ。", "sword shown", "sword alpha 0 -> 1");
        Assert.Equal(0, Play.Lines(play.Do("click Marchant")));
        var maou = play.Do("click maouSlime");
        // The scale starts at the half size that Scene.Layout set.
        Play.InOrder(maou, "俺がただのスライムだと思ったか？", "play naguruSE", "馬鹿め", "maouSlime scale (0.5, 0.5, 0.5) -> (1, 1, 1)", "Stage1 position shook", "ending: SLIME_TUYOI");
    }

    [Fact]
    public void Stage2ThePudding() {
        var play = new Play(2);
        // Only the output after Stage2 is shown is checked, so Stage1's lines cannot match.
        Assert.Contains("[left bokuKao] ない！ない！なーい！！僕のプリンがなーい！", play.start.Split("Stage2 shown")[1]);
        Assert.Contains("item panel: Purin", play.Do("click gomibako"));
        // A second click finds nothing left, and the player says so.
        Assert.Equal("gomibako does not respond\n", play.Type("click gomibako").Replace("\r", ""));
        Assert.Contains("item panel: Tegami", play.Do("click tegami"));
        Assert.False(play.Shown("tegami"));
        // Clicking netyan and haha does not bring the hint; only option 1 with tantei does.
        Assert.DoesNotContain("全然誰が犯人だか", play.Do("click netyan", "click haha"));
        Play.InOrder(play.Do("click tantei", "1"), "ちょっとしたヒントをあげよう", "全然誰が犯人だか、わからないよ");
        // Each of the two items goes to each of the three characters, and only Purin on tantei
        // clears the stage.
        Assert.Contains("あぁ、これね･･･私が書いたのよ", play.Do("drop Tegami haha"));
        Assert.Contains("あらあら、ゴミ箱から拾ってきちゃダメでしょ", play.Do("drop Purin haha"));
        Assert.Contains("だから私じゃないって言ってるでしょうが", play.Do("drop Tegami netyan"));
        Assert.Contains("わ、ばっちぃ", play.Do("drop Purin netyan"));
        Assert.Contains("プリンを食べた犯人を捜してるのかい？", play.Do("drop Tegami tantei"));
        Play.InOrder(play.Do("drop Purin tantei"), "おいそうだなと思って食べてしまった", "[no face] 探偵は謝って", "[no face] その後", "Stage3 shown");
    }

    [Fact]
    public void Stage2CallingThePolice() {
        var play = new Play(2);
        play.Do("click tegami");
        Assert.Contains("options: 0) 警察に電話する  1) しない", play.Do("click tantei"));
        // Only two options were offered, so index 2 is refused.
        Assert.Equal("there is no option 2 to pick\n", play.Type("2").Replace("\r", ""));
        var police = play.Do("0");
        Play.InOrder(police, "sound bgmSource: stop", "AlphaFilter alpha 0 -> 1", "play sabisiiMuraBGM", "もしもし", "[no face] すぐ行きます", "[no face]", "[no face] 「た、探偵だから", "ending: SWORD_TATE");
        Assert.Equal(4, Play.Lines(police));
        play.Do("tap");
        // The restart puts the letter back, so it can be taken again.
        Assert.Contains("item panel: Tegami", play.Do("click tegami"));
    }

    [Fact]
    public void Stage2ThePoisonSlimesAndTheGirl() {
        var play = new Play(2);
        play.Do("click Gedoku");
        Assert.Equal(new[] { "gedoku" }, play.Items);
        // The heal runs through the three frames from Scene.Fill and hides Heal again, as
        // Scene.Layout left it.
        Play.InOrder(play.Do("drop gedoku girl"), "play kaifukuSE", "girl sprite normalGirlSprite", "Heal sprite heals1", "Heal sprite heals3", "Heal hidden");
        Assert.Empty(play.Items);
        // Either of the two PoisonSlime objects that Scene.Layout made leads to this ending.
        Play.InOrder(play.Do("click PoisonSlime"), "play poisonSE", "AlphaFilter color #008000", "AlphaFilter hidden", "毒があるから", "ending: SLIME_POISON");
    }

    [Fact]
    public void Stage3TheChin() {
        var play = new Play(3);
        Assert.Equal(3, Play.Lines(play.Do("click Higaisha")));
        Assert.Equal(5, Play.Lines(play.Do("click Samurai", "click Ninzya")));
        Assert.Contains("item panel: ago", play.Do("click Ago"));
        // The chin is given only once.
        Assert.DoesNotContain("item panel", play.Do("click Ago"));
        Assert.Contains("これはすごい切れ味だ", play.Do("drop ago Samurai"));
        Assert.Contains("にん！にん！にん！！", play.Do("drop ago Ninzya"));
        // The wrong drops keep the item.
        Assert.Equal(new[] { "ago" }, play.Items);
        Play.InOrder(play.Do("drop ago Ago"), "凶器はそのあごだ", "[no face] その後、アゴのとがった犯人は", "Stage4 shown");
    }

    [Fact]
    public void Stage4TheMissingConsole() {
        var play = new Play(4);
        // Game is a target with Netyan in front of it, so it refuses clicks while Netyan is shown.
        Assert.Equal("Game is behind Netyan\n", play.Type("click Game").Replace("\r", ""));
        play.Do("click Purin");
        Assert.False(play.Shown("Purin"));
        Play.InOrder(play.Do("click MaeReizouko"), "MaeReizouko hidden", "AtoReizouko shown", "野球しよ");
        Assert.Equal(6, Play.Lines(play.Do("click Haha")));
        play.Do("click Tantei");
        Assert.False(play.Shown("Tantei"));
        Assert.Contains("証拠出しなさいよ", play.Do("click Netyan", "0"));
        Assert.IsType<Stage4>(play.Stage);
        Assert.Contains("ending: NISE_SEIKEN", play.Do("click Netyan", "1"));
        // After the restart, Purin is taken again, and dropping it on Netyan hides her, which
        // frees Game to lead on to Stage5.
        play.Do("tap", "click Purin", "drop Purin Netyan");
        Assert.False(play.Shown("Netyan"));
        Assert.Contains("Stage5 shown", play.Do("click Game"));
    }

    [Fact]
    public void Stage5MushroomLand() {
        var play = new Play(5);
        Assert.Equal(10, Play.Lines(play.Do("click Hime", "click Kinoko1", "click Kinoko2", "click Kinoko3", "click Kinoko4", "click Mario", "click Ruizi", "click Takenoko")));
        play.Do("click Takee");
        Assert.False(play.Shown("Takee"));
        // Dropping Take on Hime only brings dialogue and keeps the item.
        Assert.Equal(2, Play.Lines(play.Do("drop Take Hime")));
        Assert.Equal(new[] { "Take" }, play.Items);
        Play.InOrder(play.Do("drop Take Takenoko"), "ばれちゃしかたないたけ！", "派閥の違いによって起きた悲劇", "Stage6 shown");
    }

    [Fact]
    public void Stage6TheZombieHut() {
        var play = new Play(6);
        Assert.Equal(4, Play.Lines(play.start.Split("Stage6 shown")[1]));
        Assert.Equal(14, Play.Lines(play.Do("click Otoko", "click Onna", "click zonbii")));
        Assert.Contains("item panel: Seisui", play.Do("click Sister"));
        Assert.DoesNotContain("item panel", play.Do("click Sister"));
        Assert.Contains("ending: WAKARERO", play.Do("drop Seisui Otoko"));
        // Each wrong target ends the stage; the tap restarts it, and Sister must be clicked again
        // for new holy water.
        Assert.Contains("ending: ROLICON", play.Do("tap", "click Sister", "drop Seisui Onna"));
        Play.InOrder(play.Do("tap", "click Sister", "drop Seisui zonbii"), "play seisuiSE", "ぐおぉおお", "zonbii hidden", "灰になった", "Stage7 shown");
    }

    [Fact]
    public void Stage7TheBrokenPot() {
        var play = new Play(7);
        Assert.Equal(2, Play.Lines(play.Do("click Higaisha")));
        Assert.Contains("item panel: satutaba", play.Do("click Tubo"));
        Assert.DoesNotContain("item panel", play.Do("click Tubo"));
        Assert.Equal(3, Play.Lines(play.Do("click Yuusha", "click Sister")));
        play.Do("click Hone");
        Assert.False(play.Shown("Hone"));
        Assert.Contains("恐ろしいでーす", play.Do("drop Hone Sister"));
        // The first Hone drop on Sister is refused, so both items are still held.
        Assert.Equal(new[] { "satutaba", "Hone" }, play.Items);
        Assert.Contains("寄付として受け取っておきまーす", play.Do("drop satutaba Sister"));
        Assert.Equal(new[] { "Hone" }, play.Items);
        Play.InOrder(play.Do("drop Hone Sister"), "内緒にしてください", "play kaifukuSE", "fukkatu sprite fukkatuSprites3", "Monster shown", "maou alpha 0 -> 1");
        var asked = play.Do("click Monster", "1", "2");
        // Options 1 and 2 each answer and then reopen the options, so "options:" appears three
        // times.
        Play.InOrder(asked, "options:", "スリーサイズは？", "私にもわからない", "options:", "勇者ひどいな", "options:");
        Play.InOrder(play.Do("0"), "俺を倒したのは勇者だよ", "item panel: Monster", "Monster hidden");
        // The final drop ends the game: EndPanel and ReviewPanel are shown.
        Play.InOrder(play.Do("drop Monster Yuusha"), "薬草を使いましたね？", "まさか、ばれるなんて！", "AlphaFilter alpha 0 -> 1", "勇者は牢屋に連れて行かれた。", "ぼやいていたそうだ", "EndPanel shown", "ReviewPanel shown");
    }

    [Fact]
    public void ThePlayerItself() {
        var play = new Play();
        // During the opening dialogue, clicks are refused.
        Assert.Equal("the screen is covered\n", play.Type("click kuroshimi").Replace("\r", ""));
        // The refused click does not change the opening, which still counts six lines.
        Assert.Equal(6, Play.Lines(play.start + play.Do()));
        Assert.Equal("unknown command: jump\n", play.Type("jump").Replace("\r", ""));
        Assert.Equal("there is no hannnin here\n", play.Type("click hannnin").Replace("\r", ""));
        Assert.Equal("you hold no coin\n", play.Type("drop coin kuroshimi").Replace("\r", ""));
        Assert.Equal("there is no option 0 to pick\n", play.Type("0").Replace("\r", ""));
        // The view moves between 0 and 1, and a move past either end prints nothing.
        Assert.Equal("view 1\n", play.Type("right").Replace("\r", ""));
        Assert.Equal("", play.Type("right"));
        Assert.Equal("view 0\n", play.Type("left").Replace("\r", ""));
        Assert.Equal("", play.Type("left"));
        play.Do("click kuroshimi");
        // Before the suspects appear, hannnin takes no drop, and the coin stays.
        Assert.Equal("there is no hannnin here\n", play.Type("drop coin hannnin").Replace("\r", ""));
        Assert.Equal(new[] { "coin" }, play.Items);
    }
}
