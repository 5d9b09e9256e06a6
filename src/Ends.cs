/*
 * Show writes the ending's enum member name, such as SLIME_TUYOI, into endText and activates the
 * screen. A tap restarts stageScreenMgr's current stage.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エンディング画面です。どのエンディングかを表示し、タップで同じステージをやり直します。
/// </summary>
public class Ends : MonoBehaviour {
    public enum EndType {
        SLIME_TUYOI,
        SLIME_POISON,
        SWORD_TATE,
        NISE_SEIKEN,
        WAKARERO,
        ROLICON,
    }

    public StageScreenMgr stageScreenMgr;
    public Text endText;

    public void Show(EndType endType) {
        endText.text = endType.ToString();
        gameObject.SetActive(true);
    }

    public void OnClickTap() {
        stageScreenMgr.StartStage(stageScreenMgr.stageIndex);
    }
}
