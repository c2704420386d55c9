/*
 * This NPC variant skips the base Awake, so it caches only the collider and never looks up an
 * Animator, leaving anim as assigned elsewhere. Every other override simply forwards to NPC.
 */
using UnityEngine;

public class StaticNPC : NPC {
    protected override void Awake() {
        this.capsuleCollider2D = GetComponent<CapsuleCollider2D>();
    }

    protected override void Start() {
        base.Start();
    }

    protected override void Update() {
        base.Update();
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
        base.OnTriggerEnter2D(collision);
    }

    protected override void OnTriggerExit2D(Collider2D collision) {
        base.OnTriggerExit2D(collision);
    }
}
