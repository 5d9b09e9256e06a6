/*
 * A stage yields from these coroutines. Each one shows a panel, then polls every frame until a
 * click handler sets its flag (tapped from OnClickTap, selected from OnClickOption), then hides
 * the panel. A flag is cleared when its wait begins, so a tap made earlier cannot end the wait.
 * Msg can leave msgPanel open for the next line, and HideMsgPanel closes it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 会話画面です。セリフ、選択肢、アイテム入手、アニメをステージのコルーチンの中で見せます。
/// </summary>
public class NewNovelScreenMgr : MonoBehaviour {
    public enum FaceType {
        Left,
        Right,
        None,
    }

    public static NewNovelScreenMgr instance;

    public StageScreenMgr stageScreenMgr;
    public GameObject msgPanel;
    public Text msgText;
    public Image leftKao;
    public Image rightKao;
    public GameObject optionsPanel;
    public Text[] optionTexts;
    public GameObject getItemPanel;
    public Text itemNameText;

    public int selectedOptionIndex;
    private bool tapped;
    private bool selected;

    void Awake() {
        instance = this;
    }

    // 画面のタップ
    public void OnClickTap() {
        tapped = true;
    }

    public void OnClickOption(int index) {
        selectedOptionIndex = index;
        selected = true;
    }

    IEnumerator WaitTap() {
        tapped = false;
        while (!tapped) {
            yield return null;
        }
    }

    public IEnumerator Msg(string msg, Sprite kao, FaceType faceType, bool closeMsgPanel) {
        msgPanel.SetActive(true);
        msgText.text = msg;
        leftKao.sprite = kao;
        rightKao.sprite = kao;
        // Both faces get the sprite, and at most one is shown; None hides both.
        leftKao.gameObject.SetActive(faceType == FaceType.Left);
        rightKao.gameObject.SetActive(faceType == FaceType.Right);
        yield return WaitTap();
        if (closeMsgPanel) {
            msgPanel.SetActive(false);
        }
    }

    public IEnumerator Options(string[] texts) {
        for (var i = 0; i < optionTexts.Length; ++i) {
            // Slots beyond the given texts are hidden and emptied; with two texts, slot 2 is off.
            optionTexts[i].gameObject.SetActive(i < texts.Length);
            optionTexts[i].text = i < texts.Length ? texts[i] : "";
        }
        optionsPanel.SetActive(true);
        selected = false;
        while (!selected) {
            yield return null;
        }
        optionsPanel.SetActive(false);
    }

    public IEnumerator ShowGetItemPanel(ItemDef itemDef) {
        itemNameText.text = itemDef.itemName;
        getItemPanel.SetActive(true);
        // The item is added before the wait, so it is already held while the panel is shown.
        stageScreenMgr.AddItem(itemDef);
        yield return WaitTap();
        getItemPanel.SetActive(false);
    }

    /// <summary>
    /// Each sprite stays for dur seconds, and the last one remains on the image; three sprites at
    /// 0.1 take 0.3 seconds.
    /// </summary>
    public IEnumerator Anim(Image image, Sprite[] sprites, float dur) {
        foreach (var sprite in sprites) {
            image.sprite = sprite;
            yield return new WaitForSeconds(dur);
        }
    }

    /// <summary>
    /// Plays the DOTween sequence and checks every frame, ending the frame after the sequence
    /// reports complete.
    /// </summary>
    public IEnumerator Seq(Sequence seq) {
        seq.Play();
        while (!seq.IsComplete()) {
            yield return null;
        }
    }

    public void HideMsgPanel() {
        msgPanel.SetActive(false);
    }
}
