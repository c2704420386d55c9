/*
 * Handles thunder events: it damages the current target, may chain a new bolt to a next target,
 * plays the sound, and destroys the bolt.
 */
using UnityEngine;

public class ThunderAnimationTriggers : MonoBehaviour
{
    Thunder_Skill_Controller thunder => GetComponentInParent<Thunder_Skill_Controller>();
    private void DestroyThunder()
    {
        Destroy(thunder.gameObject);
    }
    private void ThunderDamage()
    {
        // With no target there is no damage and no chain.
        if (thunder.target == null) return;

        thunder.target.stats.ConductControlAndDamage(thunder.target.stats, NaturalManager.instance.thunderedDamageKind,
            NaturalManager.instance.thunderedRate, DamageType.Thunder, thunder.origin.transform);

        Entity nextTarget = thunder.ThunderFindNextTarget();
        // Random.Range with ints returns 0 to 99, so generateThunderChance 30 chains 30% of the
        // time, 0 never chains and 100 always chains.
        if(nextTarget != null && Random.Range(0,100) < NaturalManager.instance.generateThunderChance)
        {
            Thunder_Skill_Controller nextThunder = Instantiate (thunder.thunderPrefab, thunder.transform.position, Quaternion.identity).
                GetComponent<Thunder_Skill_Controller> ();
            nextThunder.transform.localScale = Vector3.one;
            nextThunder.anim.transform.localRotation = Quaternion.Euler(0, 0, 90);
            nextThunder.transform.position = thunder.target.transform.position;
            // The new bolt starts at the old target and keeps the same origin, so every hop traces
            // back to one origin.
            nextThunder.SetupThunder(thunder.origin, nextTarget);
        }



    }
    private void ThunderSound()
    {
        AudioManager.instance?.StopSFX(25);
        AudioManager.instance?.PlaySFX(25, thunder.transform);
    }
}
