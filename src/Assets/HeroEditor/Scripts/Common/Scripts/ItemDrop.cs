using System.Collections.Generic;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    [SerializeField] DropItemAndRate[] possibleDrop;
    [SerializeField] protected GameObject dropPrefab;
    [SerializeField] List<ItemData> dropList = new List<ItemData>();

    public virtual void GenerateDrop()
    {
        // get the possible drop items - use possibility 
        for(int i=0; i<possibleDrop.Length; i++)
        {
            // The integer Random.Range excludes its maximum, so it gives 0 to 99. A dropRate of 20
            // passes for 20 of 100 values. A rate of 100 or more always drops, and 0 or less never
            // drops.
            if(Random.Range(0,100)< possibleDrop[i].dropRate)   // satisfied random possibility
            {                                                   //e.g. dropRate of a sword = 20%, then 20% possibiity of this sword
                                                                //being choosed
                dropList.Add(possibleDrop[i].itemData);
            }
        }

        // generate the item 
        foreach (ItemData _itemData in dropList)
        {
            DropItem(_itemData);
        }
    }

    protected void DropItem(ItemData _itemData)
    {
        // With integer bounds, x is -5 to 4 and y is 10 to 14.
        Vector2 randomVelocity = new Vector2(Random.Range(-5, 5), Random.Range(10, 15));

        ItemObject newItemObject = Instantiate(dropPrefab, transform.position, Quaternion.identity).GetComponent<ItemObject>();
        newItemObject.trigger.StartTurnOffCollisionCoroutine();
        newItemObject.SetupItem(_itemData, randomVelocity);

    }


}
