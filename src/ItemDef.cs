using UnityEngine;

/// <summary>
/// アイテムの定義です。itemName でアイテムを見分けます。
/// </summary>
public class ItemDef : ScriptableObject {
    public string itemName;
}
