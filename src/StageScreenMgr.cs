using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ステージ画面です。ステージの開始とクリア、視点の移動、持ち物、エンディングへの移動を受け持ちます。
/// </summary>
public class StageScreenMgr : MonoBehaviour {
    public Stage[] stages; // 遊ぶ順に並べる
    public GameObject alphaFilter;
    public GameObject topLevelFilter;
    public Ends ends;

    public int stageIndex;
    public int viewIndex; // 各ステージは2画面分の広さ
    public List<ItemDef> items = new List<ItemDef>(); // 持ち物
    private ItemDef draggingItem;

    void Start() {
        StartStage(0);
    }

    public void StartStage(int index) {
        stageIndex = index;
        foreach (var stage in stages) {
            stage.gameObject.SetActive(false);
        }
        ends.gameObject.SetActive(false);
        alphaFilter.SetActive(false);
        topLevelFilter.SetActive(false);
        NewNovelScreenMgr.instance.gameObject.SetActive(false);
        items.Clear();
        viewIndex = 0;
        // OnEnable of the stage resets it before OnStart opens its dialogue.
        stages[index].gameObject.SetActive(true);
        stages[index].OnStart();
    }

    public void StageClear() {
        StartStage(stageIndex + 1);
    }

    public void OnClickLeft() {
        if (viewIndex > 0) {
            viewIndex--;
            stages[stageIndex].OnView(viewIndex);
        }
    }

    public void OnClickRight() {
        if (viewIndex < 1) {
            viewIndex++;
            stages[stageIndex].OnView(viewIndex);
        }
    }

    public void AddItem(ItemDef itemDef) {
        items.Add(itemDef);
    }

    public void OnBeginDragItem(ItemDef itemDef) {
        draggingItem = itemDef;
    }

    public void OnEndDragItem() {
        draggingItem = null;
    }

    /// <summary>
    /// True only while the dragged item is itemName; consume takes it out of the inventory.
    /// </summary>
    public bool UseItem(string itemName, bool consume = false) {
        if (draggingItem == null || draggingItem.itemName != itemName) {
            return false;
        }
        if (consume) {
            items.Remove(draggingItem);
        }
        return true;
    }

    public IEnumerator GoToEnd(Ends.EndType endType, bool fade = true) {
        var stage = stages[stageIndex];
        if (fade) {
            // BlackoutGameOver fades to black, plays sabisiiMuraBGM and comes back here without fade.
            yield return stage.BlackoutGameOver(this, endType, null);
            yield break;
        }
        ends.Show(endType);
        NewNovelScreenMgr.instance.gameObject.SetActive(false);
        // Last, since this runs in the stage's coroutine, which stops when the stage is hidden.
        stage.gameObject.SetActive(false);
    }

    public void SetEnabledTopLevelFilter(bool enabled) {
        topLevelFilter.SetActive(enabled);
    }
}
