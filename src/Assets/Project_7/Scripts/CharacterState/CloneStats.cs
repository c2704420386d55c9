/*
 * Holds stats for a clone character; each lifecycle override only defers to CharacterStats, and
 * its one addition is a serialized list of float attack rates.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloneStats : CharacterStats
{
    [Header("Clone info")]
    public List<float> regularAttackRate;

    protected override void Awake()
    {
        base.Awake();
    }



    protected override void Death()
    {
        base.Death();
    }

    protected override void Revive()
    {
        base.Revive();
    }

    protected override void Start()
    {
        base.Start();
    }
}
