/*
 * Runs an investigation scene: each click or drop handler passes a dialogue coroutine to Novel.
 * Clicking ago grants agoDef once, guarded by agoflg, which OnEnable resets. Dropping that item on
 * samurai, ninzya or ago calls UseItem, and only the ago drop reaches StageClear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Stage3 : Stage {

	public ItemDef agoDef=null;

	public Sprite tanteiKao =null;
	public Sprite zyosyuKao =null;
	public Sprite samuraiKao =null;
	public Sprite agoKao =null;
	public Sprite ninzyaKao = null;

	/// <summary>
	/// 0 until agoDef has been granted, then 1.
	/// </summary>
	public int agoflg;

	void OnEnable(){
		// Because this resets on every enable, the item can be granted again after the object is
		// disabled and re-enabled.
		agoflg = 0;
	}

	public void OnClickhigaisha(){
		Novel (Clickhigaisha ());
	}

	System.Collections.IEnumerator Clickhigaisha(){
		yield return Msg ("この胸の傷･･･凶器はとがった刃物状のものようだな", tanteiKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("被害者の名前は金貸しの遠藤、容疑者は三名です", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("一人はサムライ、もう一人は忍者、もう一人は借金まみれの若者です", zyosyuKao, NewNovelScreenMgr.FaceType.Right);
	}

	public void OnClicksamurai(){
		Novel (Clicksamurai ());
	}

	System.Collections.IEnumerator Clicksamurai(){
		yield return Msg ("我が剣にきれぬものなし", samuraiKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("こいつは普通にあとで銃刀法違反で捕まえておこう", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("ただのコスプレで、もってる刀もプラスチックなので大丈夫です", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
	}

	public void OnClickninsha(){
		Novel (Clickninsha ());
	}

	System.Collections.IEnumerator Clickninsha(){
		yield return Msg ("にん！にん！にん！にん！", ninzyaKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("にんしかいわねぇなこいつ･･･", tanteiKao, NewNovelScreenMgr.FaceType.Right);
	}

	public void OnClickago(){
		Novel (Clickago ());
	}

	System.Collections.IEnumerator Clickago(){
		yield return Msg ("な、なんなんだよ･･･！いきなりこんなところにつれてきて･･･！！", agoKao, NewNovelScreenMgr.FaceType.Left);
		yield return Msg ("やたらとアゴがとがってるなこいつ", tanteiKao, NewNovelScreenMgr.FaceType.Right);
		yield return Msg ("あのあご･･･怪しいですね", zyosyuKao, NewNovelScreenMgr.FaceType.Left);
		// The three lines play on every click, but GetItem runs only on the first, because the
		// flag is set after it.
		if (agoflg == 0) {
			yield return GetItem (agoDef);
			agoflg = 1;
		}
	}

	public void OnDropsamurai(){
		Novel (Dropsamurai ());
	}

	System.Collections.IEnumerator Dropsamurai(){
		// When UseItem returns false, the samurai shows nothing; the ninzya handler behaves the
		// same way.
		bool ago = stageScreenMgr.UseItem (agoDef.itemName, false);
		if (ago) {
			yield return Msg ("これはすごい切れ味だ", samuraiKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}

	}

	public void OnDropninzya(){
		Novel (Dropninzya ());
	}

	System.Collections.IEnumerator Dropninzya(){
		bool ago = stageScreenMgr.UseItem (agoDef.itemName, false);
		if (ago) {
			yield return Msg ("にん！にん！にん！！", ninzyaKao, NewNovelScreenMgr.FaceType.Right);
			yield break;
		}
	}

	public void OnDropago(){
		Novel (Dropago ());
	}

	System.Collections.IEnumerator Dropago(){
		// A successful drop plays the full accusation, then the narration line with true as its
		// fourth argument, and then StageClear ends the stage.
		bool ago = stageScreenMgr.UseItem (agoDef.itemName, false);
		if (ago) {
			yield return Msg ("お前が犯人だな", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("いったい･･･どこにそんな証拠が･･･！", agoKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("大体被害者は鋭い刃物でひとつきされたんだろ！俺はなんの刃物ももってない･･･！！", agoKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("凶器はそのあごだ", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("なんだって･･･！？", agoKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("そのするどいアゴで被害者の胸をひとつきしたお前は金をうばって逃走した。それがこの事件の真相だ", tanteiKao, NewNovelScreenMgr.FaceType.Left);
			yield return Msg ("なんてことだ･･･まさかばれるなんて･･･あごが凶器なんて普通の人間なら想像の外･･･完全犯罪を成し遂げたと思ったのに･･･", agoKao, NewNovelScreenMgr.FaceType.Right);
			yield return Msg ("その後、アゴのとがった犯人は、豪華客船に乗ったり、鉄骨わたったり、パチンコしたとか風の噂で聞いたような気がする。", null, NewNovelScreenMgr.FaceType.None, true);
			stageScreenMgr.StageClear ();
			yield break;
		}
	}

}
