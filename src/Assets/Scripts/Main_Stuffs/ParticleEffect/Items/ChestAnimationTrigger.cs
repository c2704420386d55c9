/*
 * Handles chest opening events: it switches the animator to its opened state, spawns the drop and
 * plays a fixed sound index.
 */
using UnityEngine;

public class ChestAnimationTrigger : MonoBehaviour
{
    Chest chest => GetComponentInParent<Chest>();

    private void AnimationFinishTrigger ()
    {
        chest.anim.SetTrigger("Opened");
  
    }

    private void GenerateItems()
    {
        chest.itemDropSystem.GenerateDrop();
    }


    private void OpenSound()
    {
        AudioManager.instance?.PlaySFX(8);
    }
}
