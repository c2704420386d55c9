/*
 * Asset describing an item: its type, name, icon, cost, id and flavour text. GetEffectDescription
 * returns an empty string unless a subclass overrides it, and sb is a builder that subclasses can
 * reuse.
 */
using System.Text;
using UnityEngine;

[CreateAssetMenu(fileName = "New Item Data", menuName = "Data/Item")]
public class ItemData : ScriptableObject
{
    public ItemType itemType;
    public string itemName; // 用于区分装备是否存在
    public Sprite icon;
    public int itemCost;
    public string itemId;
    [TextArea]
    [SerializeField] string itemDescription;
    protected StringBuilder sb = new StringBuilder();

    private void OnValidate()
    {

    }

    public virtual string GetEffectDescription()
    { 
        return "";
    }

    public string GetLiteraryDescription()
    {
        return itemDescription;
    }
}
