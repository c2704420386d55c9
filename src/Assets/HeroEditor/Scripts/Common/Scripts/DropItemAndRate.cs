/*
 * Serializable pair of an item and its drop rate, so Unity can store it.
 */
using System;

[Serializable]
public class DropItemAndRate
{
    public ItemData itemData;
    public float dropRate;
}
