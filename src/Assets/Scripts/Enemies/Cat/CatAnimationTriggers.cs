/*
 * Lets the parent animal NPC move again once its interact animation ends.
 */
using UnityEngine;

public class CatAnimationTriggers : MonoBehaviour
{
    AniminalNPC animinal => GetComponentInParent<AniminalNPC>();

    private void InteractFinishedTrigger()
    {
        animinal.canMove = true;
       
    }
}
