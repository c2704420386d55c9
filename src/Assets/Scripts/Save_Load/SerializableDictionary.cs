/*
 * Lets Unity serialize a dictionary by mirroring its entries into two parallel lists.
 * OnBeforeSerialize copies each pair out in enumeration order, and OnAfterDeserialize rebuilds the
 * dictionary by pairing the lists index by index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SerializableDictionary<TKey, TValue>
    : Dictionary<TKey, TValue>,
    ISerializationCallbackReceiver
{
    [SerializeField]
    private List<TKey> keys = new List<TKey>();
    [SerializeField]
    private List<TValue> values = new List<TValue>();

    // save the dictionary to lists
    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();

        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    // load dictionary from lists
    public void OnAfterDeserialize()
    {
        this.Clear();

        if (keys.Count != values.Count)
        {
            Debug.Log("Keys Count: " + keys.Count);
            Debug.Log("Values Count: " + values.Count);

            Debug.LogWarning("Keys count is not equal to Values count!");
        }

        // Mismatched lengths only log a warning, and pairing stops at the shorter list, so 3 keys
        // with 2 values restore 2 entries and drop the third key.
        for (int i = 0; i < Mathf.Min(keys.Count, values.Count); i++)
        {
            this.Add(keys[i], values[i]);
        }
    }
}
