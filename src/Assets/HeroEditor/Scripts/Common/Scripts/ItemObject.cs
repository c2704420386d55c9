using UnityEngine;

public class ItemObject : MonoBehaviour
{
    [SerializeField] Rigidbody2D rb;
    [SerializeField] ItemData itemData;
    [SerializeField]Vector2 velocity;
    public SpriteRenderer spriteRenderer; // 小的爆炸动画的sorting order无法显示在前，【写在这样解决】
    public ItemObjectTrigger trigger { get; private set; }

    private void Awake()
    {
        trigger = GetComponentInChildren<ItemObjectTrigger>();
    }

    // 1. objects(tray, drop) have this ItemObject component, as long as touch this object, 
    //    it will create a information on inspector
    // 2. drag a item data with icon reference into the slot(itemData), 
    //    so that game manager will see the image and know it is item inside the scene
    //    !!! the itemData(scriptableObject) can change name, but icon stay !!!
    private void OnValidate()
    {
        if (itemData == null)
            return;

        gameObject.name = "Item Object-" + itemData.name;
        spriteRenderer.sprite = itemData.icon;

    }

    public void SetupItem(ItemData _itemData, Vector2 _velocity)
    {
        itemData = _itemData;
        velocity = _velocity;
        SetupVisuals();
        SetupVelocity();

    }

    void SetupVisuals()
    {
        if (itemData == null)
        {
            return;
        }

        GetComponent<SpriteRenderer>().sprite = itemData.icon;
        gameObject.name = "Item Object-" + itemData.name;
    }


    public void SetupVelocity()
    {
        rb.velocity = velocity;
    }

    public void PickUpItem()
    {
        // if both container stach in flask & material stack, Inventory should stack the right container
        if (itemData.itemType == ItemType.Equipment && !Inventory.instance.equipmentStashDictionary.ContainsKey(itemData))
        {
            ItemSlot_UI[] itemSlot_UIs = Inventory.instance.GetEquipmentStashSlot();
            if (Inventory.instance.equipmentStash.Count >= itemSlot_UIs.Length)
            {
                rb.velocity = new Vector2(0, 5.21f);
                trigger.StartTurnOffCollisionCoroutine();

                return;
            }

        }

        AudioManager.instance?.StopSFX(AudioManager.SFXSoundName.DropItem);
        AudioManager.instance?.PlaySFX(AudioManager.SFXSoundName.DropItem);
        Inventory.instance.AddItem(itemData);
        Destroy(gameObject);
    }


}
