/*
 * Runs a household search scene. OnEnable restores the fridge pair, Purin, Netyan and Tantei, and
 * click handlers pass dialogue coroutines to Novel. Picking up PurinDef hides Purin, and dropping
 * it on Netyan hides her. Option 1 in the netyan talk goes to the NISE_SEIKEN end, and clicking
 * the game calls StageClear straight away.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Stage4 : Stage {
	/// <summary>
	/// OnEnable activates MaeReizouko and deactivates AtoReizouko, and ClickReizouko swaps them.
	/// </summary>
	public GameObject MaeReizouko = null;
	public GameObject AtoReizouko = null;

	public GameObject Purin;
	public GameObject Netyan;
	public GameObject Tantei;

	public Sprite tanteiKao = null;
	public Sprite zyosyuKao = null;
	public Sprite bokuKao = null;
	public Sprite tomodatiKao = null;
	public Sprite hahaKao = null;
	public Sprite netyanKao = null;

	public ItemDef PurinDef;

	/// <summary>
	/// Each enable resets visibility only, so objects hidden by earlier talks reappear.
	/// </summary>
	void OnEnable(){
		MaeReizouko.SetActive (true);
		AtoReizouko.SetActive (false);
		Netyan.SetActive (true);
		Purin.SetActive (true);
		Tantei.SetActive (true);
	}

	public override void OnStart (){
		Novel (Op ());
	}

	System.Collections.IEnumerator Op(){
		yield return Msg ("なーい！！なーい！！僕のゲームがなーい！！一体誰が僕のゲームを･･･", bokuKao, NewNovelScreenMgr.FaceType.Left);
	}


	public void OnClickPurin(){
		Novel (ClickPurin ());
	}

	System.Collections.IEnumerator ClickPurin(){
		yield return Msg ("お、おやつのプリンだー！！そういえばこの間、お姉ちゃんのプリンを勝手に食っちゃったんだっけ？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("まさかそれを恨んで僕のゲーム機を隠したのかな？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return GetItem (PurinDef);
		// Purin is hidden after GetItem finishes, so it can be picked up only once.
		Purin.SetActive (false);
	}

	public void OnClickReizouko(){
		Novel (ClickReizouko ());
	}

	System.Collections.IEnumerator ClickReizouko(){
		// The swap happens before the first line, so the changed fridge is visible while the lines
		// play.
		MaeReizouko.SetActive (false);
		AtoReizouko.SetActive (true);
		yield return Msg ("う、うわぁ！！なんかでてきた！？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("僕だよ、僕、遊びに来たよ。野球しよ", tomodatiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("こわい･･･", bokuKao, NewNovelScreenMgr.FaceType.Left);
	}

	public void OnClickhaha(){
		Novel (Clickhaha ());
	}

	System.Collections.IEnumerator Clickhaha(){
		yield return Msg ("お母さん！もしかして僕のゲーム機、隠した！？", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("隠してないわよ？そういえばちゃんと時間は守ってるの？", hahaKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("ま、守ってるよぉ･･･", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("良い子ね。今度のクリスマスにはベンテンドーから出るスミッチ買ってあげましょうね", hahaKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("う、うん･･･ソフトはザルダとスミダトゥーンでお願いします", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("はいはい", hahaKao, NewNovelScreenMgr.FaceType.Right);
	}

	public void OnClicknetyan(){
		Novel (Clicknetyan ());
	}

	System.Collections.IEnumerator Clicknetyan(){
		yield return Msg ("姉ちゃん！！僕のゲーム機隠したでしょ！！", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("は！？なんで、私があんたのゲーム機なんて隠さないといけないのよ！！", netyanKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("･･･ここはうまいこと問い詰めて、姉ちゃんの罪を暴いてやるぞ", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Options (new string[]{
			"盗みそうな顔をしてる",
			"プリンの恨みだ"});

		// selectedOptionIndex is read after the panel is hidden. Index 0 only plays lines, and
		// index 1 plays lines and then goes to the end screen.
		HideMsgPanel ();
		if (selectedOptionIndex == 0) {
			yield return Msg ("盗みそうな顔してる", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("あんた･･･それはさすがにひどい", netyanKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("さぁ、反省したらはやくゲーム出してよ！", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("隠してないっての！隠してるって言うなら証拠出しなさいよ！", netyanKao, NewNovelScreenMgr.FaceType.Left);
			yield break;
		}
		if(selectedOptionIndex==1){
			yield return Msg ("それはこの間、姉ちゃんのプリン僕が食ったからでしょ、まったく食べ物の恨みはこわいね", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("あんただったの！？", netyanKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("･･･しまった。あのときはごまかせたの忘れてた", bokuKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("この償いはたっぷりしてもらうわよ･･･", netyanKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("それから僕は一生姉ちゃんにプリンを奪われ続けた", null, NewNovelScreenMgr.FaceType.None, true);
			yield return stageScreenMgr.GoToEnd (Ends.EndType.NISE_SEIKEN);
		}
	}

	public void OnClicktantei(){
		Novel (Clicktantei ());
	}

	System.Collections.IEnumerator Clicktantei(){
		yield return Msg ("うわ、またあんたか･･･", bokuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("ヒントをあげよう、今回の犯人は私ではない！！", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("あ、またこんなところにきてる。帰りますよ", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("あ、助手", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		// Tantei is hidden only after all four lines.
		Tantei.SetActive (false);
	}

	public void OnDropnetyan(){
		Novel (Dropnetyan ());
	}

	System.Collections.IEnumerator Dropnetyan(){
		// Netyan leaves only when UseItem returns true; if it fails, nothing happens.
		bool purin = stageScreenMgr.UseItem (PurinDef.itemName, false);
		if (purin) {
			yield return Msg ("なにこれ？あんたの分でしょ", netyanKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("あげるよ", bokuKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("まじで！ありがと！スプーンとってこよ！", netyanKao, NewNovelScreenMgr.FaceType.Left);
			Netyan.SetActive (false);
			yield break;
		}

	}

	public void OnClickgame(){
		Novel (Clickgame ());
	}

	System.Collections.IEnumerator Clickgame(){
		// Clears the stage at once, with no check on items or flags.
		stageScreenMgr.StageClear ();
		yield break;
	}

}
