/*
 * Runs a scene in which the player picks up two items, Purin from the gomibako button and Tegami
 * from the tegami object, questions netyan, haha and tantei, and then drops items on them. Every
 * public click or drop handler passes a coroutine to Novel. Each coroutine sets an int flag only
 * after its last line has played, and Update polls those flags every frame. Once all three talk
 * flags are 1, kaiwaflg becomes 1 and a follow-up line plays. Dropping Purin on tantei calls
 * StageClear, and choosing option 0 in tantei's talk ends through BlackoutGameOver. A separate
 * group of members tracks poison slimes, paint and a girl, and OnEnable resets that state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Stage2 : Stage {
	public ItemDef paintDef = null;
	public ItemDef gedokuDef = null;

	public ItemDef Purin;

	public ItemDef Tegami;

	public Sprite attackedSlimeSprite = null;
	public Sprite gedokuSlimeSprite = null;
	public Sprite normalSlimeSprite = null;

	public GameObject tegami;

	public GameObject netyan;

	public GameObject haha;

	public GameObject tantei;

	public UnityEngine.UI.Button gomibako;

	/// <summary>
	/// Cleared in OnEnable together with the slime state.
	/// </summary>
	bool gotPaint = false;

	/// <summary>
	/// Drophahapurin passes this as the second UseItem argument, and it also decides whether haha
	/// answers there.
	/// </summary>
	bool boughtDokukesi = false;

	/// <summary>
	/// KillSlime counts up here, and the count is compared with slimeNum so that a line plays on
	/// the last kill.
	/// </summary>
	int beatenSlimeNum = 0;
	int slimeNum = 0;
	/// <summary>
	/// Keyed by the slime GameObject's GetInstanceID, and true once paint has been applied, so each
	/// slime instance is tracked separately.
	/// </summary>
	Dictionary<int, bool> slimePainteds =new Dictionary<int, bool>();

	public Sprite dokuSlimeKao = null;
	public Sprite bokuKao = null;
	public Sprite netyanKao = null;
	public Sprite hahaKao = null;
	public Sprite tanteiKao = null;

	public Sprite[] slashes = null;
	public Sprite[] heals = null;

	/// <summary>
	/// prinflg and tegamiflg are set to 1 when Purin and Tegami are picked up.
	/// </summary>
	int prinflg;

	int tegamiflg;

	/// <summary>
	/// netyanflg, hahaflg and tanteiflg are set to 1 at the end of each talk and are read and
	/// cleared by Update.
	/// </summary>
	int netyanflg;

	int hahaflg;

	int tanteiflg;

	/// <summary>
	/// Set to 1 by Update; Drophahapurin does nothing while this is 0.
	/// </summary>
	int kaiwaflg;


	// Use this for initialization

	public override void OnStart (){
		// All flags are reset on every start, and gomibako and the three characters are re-enabled
		// before the opening line is queued.
		prinflg = 0;
		tegamiflg = 0;
		netyanflg = 0;
		hahaflg = 0;
		tanteiflg = 0;
		kaiwaflg = 0;
		gomibako.enabled = true;
		netyan.SetActive (true);
		haha.SetActive (true);
		tantei.SetActive (true);
		Novel (Op ());
	}

	System.Collections.IEnumerator Op(){
		
			yield return Msg ("ない！ない！なーい！！僕のプリンがなーい！誰が犯人なんだ･･･？", bokuKao, NewNovelScreenMgr.FaceType.Left);
	}

	public void Update (){
		// While both items are held, the three characters are set active again on every frame.
		if (prinflg == 1 && tegamiflg == 1) {
			netyan.SetActive (true);
			haha.SetActive (true);
			tantei.SetActive (true);
		}
		// The flags are cleared before Novel is called, so the follow-up plays once per round of
		// talks; talking to all three again starts it again.
		if (netyanflg == 1 && hahaflg == 1 && tanteiflg == 1) {
			netyanflg = 0;
			hahaflg = 0;
			tanteiflg = 0;
			kaiwaflg = 1;
			Novel (Onkaiwago ());
		}
	}

	System.Collections.IEnumerator Onkaiwago(){
		yield return Msg ("全然誰が犯人だか、わからないよ･･･ここは手に入れたアイテムを渡して反応を見てみようか", bokuKao, NewNovelScreenMgr.FaceType.Left);
	}

	public void OnClickGomibako(){
		Novel (ClickGomibako ());
	}

	System.Collections.IEnumerator ClickGomibako(){
		yield return Msg ("プリンの容器が捨ててある。誰かが食べたみたいだ･･･見た感じまだ新しいぞ？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return GetItem (Purin);
		// The button is disabled only after GetItem finishes, so the container can't be collected
		// a second time.
		gomibako.enabled = false;
		prinflg = 1;
	}

	public void OnClickTegami(){
		Novel (ClickTegami ());
	}

	System.Collections.IEnumerator ClickTegami(){
		yield return Msg ("コナンへ、プリン食べてね、母より･･･、これはお母さんが僕に残したメッセージだ。", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("これはプリンが僕のものであるという証拠になるぞ", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return GetItem (Tegami);
		// The letter object is hidden after pickup, so no second click is possible.
		tegami.SetActive (false);
		tegamiflg = 1;
	}

	public void OnClicknetyan(){
		Novel (Clicknetyan ());
	}

	System.Collections.IEnumerator Clicknetyan(){
		yield return Msg ("姉ちゃん、僕のプリン食べた？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("は？何、証拠もないのに疑ってんのよ。疑うなら証拠を見せなさいよ、証拠を", netyanKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("･･･あやしい反応", bokuKao, NewNovelScreenMgr.FaceType.Left);
		// The flag waits here until Update sees the other two flags as well.
		netyanflg = 1;
	}

	public void OnClickhaha(){
		Novel (Clickhaha ());
	}

	System.Collections.IEnumerator Clickhaha(){
		yield return Msg ("お母さん、僕のプリンがなくなってるよ", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("あらあら、それは困ったわね。明日また買ってきてあげるから、我慢してね", hahaKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("いやだ！犯人を捕まえて警察につきだしてやる！", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("あらあら、それは困ったわね", hahaKao, NewNovelScreenMgr.FaceType.Right);
		hahaflg = 1;
	}


	public Image seiken;
	public Image girl;
	public Sprite normalGirlSprite;
	public Sprite poisoneGirlSprite;
	bool healedGirl = false;
	bool showedSword = false;


	/// <summary>
	/// Rebuilds the slime layout from the first child of this transform. Each child is
	/// re-activated, and every Image except TapArea gets alpha 1. Each child named PoisonSlime is
	/// counted and given the normal sprite; for example, three such children give slimeNum 3.
	/// </summary>
	void OnEnable (){
		slimeNum = 0;

		var slimes = transform.GetChild (0);
		for (int i = 0; i < slimes.childCount; i++) {
			var slime = slimes.GetChild (i);
			slime.gameObject.SetActive (true);

			var img = slime.GetComponent<Image> ();
			if (img != null && img.name != "TapArea")
				Globals.SetAlpha (img, 1.0f);
			if (slime.name == "PoisonSlime") {
				slimeNum++;
				slime.GetComponent<Image> ().sprite = normalSlimeSprite;
			}
		}
		girl.sprite = poisoneGirlSprite;
		seiken.gameObject.SetActive (false);
		Globals.SetAlpha (seiken, 0.0f);

		gotPaint = false;
		slimePainteds.Clear ();
		beatenSlimeNum = 0;
		healedGirl = false;
		showedSword = false;
	}

	System.Collections.IEnumerator ClickPoisonSlime(GameObject slime){
		int id = slime.GetInstanceID ();
		// A painted slime is killed straight away; any other slime plays the damage effect and
		// then the game-over end.
		if (slimePainteds.ContainsKey (id) && slimePainteds [id]) {	// ペイントされてたら 
			yield return KillSlime (slime);
			yield break;
		}

		// ダメージモーション
		App.instance.PlaySE (App.instance.poisonSE);

		var filterImage = stageScreenMgr.alphaFilter.GetComponent<Image> ();
		filterImage.gameObject.SetActive (true);
		filterImage.color = new Color32 (0, 128, 0, 255);
		// The fade to 0.4 over 0.25s is joined with a 0.5s shake, and the fade-out is appended
		// after the longer of the two, so the whole sequence lasts 0.5 + 0.7 = 1.2s.
		var seq = DOTween.Sequence ();
		seq.Append (filterImage.DOFade (0.4f, 0.25f));
		seq.Join (GetComponent<RectTransform>().DOShakePosition(0.5f, 20.0f));
		seq.Append (filterImage.DOFade (0.0f, 0.7f));
		yield return Seq (seq);
		filterImage.gameObject.SetActive (false);

		// ゲームオーバー
		yield return Msg ("毒があるから直接触れたら毒で死ぬぜ。", dokuSlimeKao, NewNovelScreenMgr.FaceType.Right);
		yield return stageScreenMgr.GoToEnd (Ends.EndType.SLIME_POISON);

	}

	public void OnClickPoisonSlime(GameObject slime){
		Novel (ClickPoisonSlime (slime));
	}


	/// <summary>
	/// The counter goes up before the check, so with slimeNum 2 the first kill makes it 1 with no
	/// line, and the second makes it 2 and plays the line.
	/// </summary>
	System.Collections.IEnumerator KillSlime (GameObject slime){
		beatenSlimeNum++;
		if (beatenSlimeNum == slimeNum) {
			yield return Msg ("毒を扱う者として毒消し草を持つのは当然だぜ・・・", bokuKao, NewNovelScreenMgr.FaceType.Right);
		}
		App.instance.PlaySE(App.instance.kendeKiruSE);

		var image = slime.GetComponent<Image> ();
		image.sprite = attackedSlimeSprite;

		var slash = slime.transform.Find ("Slash").GetComponent<Image> ();
		slash.gameObject.SetActive (true);
		yield return Anim (slash, slashes, 0.02f);
		slash.gameObject.SetActive (false);

		// Deactivating in the callback keeps the slime visible until the 0.5s fade has finished.
		var killSlimeSeq = DOTween.Sequence ().Append (image.DOFade (0, 0.5f)).AppendCallback(()=>{
			slime.SetActive(false);
		});
		yield return Seq (killSlimeSeq);
	}


	System.Collections.IEnumerator ClickGedoku(){
		yield return GetItem (gedokuDef);
	}

	public void OnClickGedoku(){
		Novel (ClickGedoku ());
	}


	public void OnDropPaintAtPoisonSlime(Image slime){
		// Only a successful UseItem goes on; after that, a slime already marked painted returns
		// with no sound and no sprite change.
		var ok = stageScreenMgr.UseItem (paintDef.itemName, false);
		if (!ok)
			return;

		var id=slime.gameObject.GetInstanceID();
		if (slimePainteds.ContainsKey (id) && slimePainteds[id])
			return;

		App.instance.PlaySE (App.instance.penkiSE);

		slime.sprite = gedokuSlimeSprite;
		slimePainteds [id] = true;

	}

	public void OnDropAtGirl(){
		Novel (DropAtGirl ());
	}

	System.Collections.IEnumerator DropAtGirl(){

		// This UseItem passes true, unlike the paint drop, and a failure ends the coroutine before
		// any effect plays.
		var ok = stageScreenMgr.UseItem (gedokuDef.itemName, true);
		if (!ok)
			yield break;

		App.instance.PlaySE (App.instance.kaifukuSE);

		girl.sprite = normalGirlSprite;

		var heal = girl.transform.Find ("Heal").GetComponent<Image> ();
		heal.gameObject.SetActive (true);
		yield return Anim (heal, heals, 0.03f);
		heal.gameObject.SetActive (false);

		// Set only after the heal animation, at 0.03s per frame, has finished.
		healedGirl = true;
	}

	public void OnClicktantei(){
		Novel (Clicktantei ());
	}

	System.Collections.IEnumerator Clicktantei(){
		yield return Msg ("お困りかな？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("だ、誰ですかあなた･･･", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("事件の臭いがして、おもわずかけつけてしまったのさ。それが探偵というものだな", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("や、やばい人だ･･･どうしよう？", bokuKao, NewNovelScreenMgr.FaceType.Left);

		yield return Options (new string[]{
			"警察に電話する",
			"しない"});

		HideMsgPanel ();
		// selectedOptionIndex is read after Options returns. Index 0 hands GameOverKeisatu to
		// BlackoutGameOver with SWORD_TATE, index 1 sets tanteiflg, and any other index does
		// nothing.
		if (selectedOptionIndex == 0) {
			yield return BlackoutGameOver (stageScreenMgr,Ends.EndType.SWORD_TATE,GameOverKeisatu());
			yield break;
		}
		if (selectedOptionIndex == 1) {
			yield return Msg ("とくに害はなさそうだし、放置しておこう", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("ちょっとまった。僕からちょっとしたヒントをあげよう。", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("漫画やアニメでは一番疑わしくない奴が犯人だなんて言うが、実際に犯人はたいてい一番怪しいものだ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("じゃあ、あんただな", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("た、探偵は犯人じゃないの！！それはお約束なの！！", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			tanteiflg = 1;
			yield break;
		}
	}

	System.Collections.IEnumerator GameOverKeisatu(){
		// These lines are not queued by Novel; they only run as the third argument of
		// BlackoutGameOver.
		yield return Msg ("もしもし、不審者が家に入ってきてます", bokuKao, NewNovelScreenMgr.FaceType.Left, true);
		yield return Msg ("すぐ行きます", null, NewNovelScreenMgr.FaceType.None, true);
		yield return Msg ("探偵が警察に連れて行かれた。事情聴取では", null, NewNovelScreenMgr.FaceType.None, true);
		yield return Msg ("「た、探偵だから、ちょっとぐらい不法侵入してもいいと思った」と供述してるようだ", null, NewNovelScreenMgr.FaceType.None, true);
	}


	public void OnDrophahakami(){
		Novel (Drophahakami ());
	}

	System.Collections.IEnumerator Drophahakami(){
		// 手紙
		bool kami = stageScreenMgr.UseItem (Tegami.itemName, false);
		if (kami) {
			yield return Msg ("あぁ、これね･･･私が書いたのよ", hahaKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}

		// プリン
		bool purin = stageScreenMgr.UseItem (Purin.itemName, false);
		if (purin) {
			yield return Msg ("あらあら、ゴミ箱から拾ってきちゃダメでしょ", hahaKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}
	}

	public void OnDrophahapurin(){
		Novel (Drophahapurin ());
	}

	System.Collections.IEnumerator Drophahapurin(){
		if (kaiwaflg == 0) {
			yield break;
		}
		// プリン
		bool purin = stageScreenMgr.UseItem (Purin.itemName, boughtDokukesi);
		if (!purin) {
			yield break;
		}
		if(!boughtDokukesi){
			yield return Msg ("あらあら、ゴミ箱から拾ってきちゃダメでしょ", hahaKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}
	}

	public void OnDropnetyankami(){
		Novel (Dropnetyankami ());
	}

	System.Collections.IEnumerator Dropnetyankami(){
		// 手紙
		bool kami = stageScreenMgr.UseItem (Tegami.itemName, false);
		if (kami) {
			yield return Msg ("なによこれ･･･だから私じゃないって言ってるでしょうが！！", netyanKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}

		// プリン
		bool purin = stageScreenMgr.UseItem (Purin.itemName, false);
		if (purin) {
			yield return Msg ("わ、ばっちぃ･･･わざわざゴミ箱から拾ってきたの？", netyanKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}
	}

	public void OnDroptanteikami(){
		Novel (Droptanteikami ());
	}

	System.Collections.IEnumerator Droptanteikami(){
		// 手紙
		bool kami = stageScreenMgr.UseItem (Tegami.itemName, false);
		if (kami) {
			yield return Msg ("え、も、もしかしてプリンを食べた犯人を捜してるのかい？", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("･･･ちょ、ちょっとそれぐらいのことめくじらたてなくてもいいんじゃないかなと思うよ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}

		// プリン
		bool purin = stageScreenMgr.UseItem (Purin.itemName, false);
		// This is the stage's clear path: the confession lines play, then StageClear is called.
		if (purin) {
			yield return Msg ("そうだ･･･部屋に入ってきたときおいそうだなと思って食べてしまった", tanteiKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("あんたが事件起こしてるじゃん！", bokuKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("探偵は謝って、プリンは必ず弁償すると誓った。けど普通にお母さんが通報してた警察がきて連れて行かれた。", null, NewNovelScreenMgr.FaceType.None, true);
			yield return Msg ("その後、助手がお金を払って釈放されたらしい", null, NewNovelScreenMgr.FaceType.None, true);
			stageScreenMgr.StageClear ();
			yield break;
		}
	}

}
