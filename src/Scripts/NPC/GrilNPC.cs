/*
 * A plain NPC subclass whose Awake and Start only call the NPC base.
 */
using UnityEngine;

public class GrilNPC : NPC
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }
}
