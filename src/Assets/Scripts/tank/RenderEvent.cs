/*
 * Relays this object's visibility changes to parent scripts as rendererVisible or
 * rendererInvisible messages carrying its transform, skipping objects that have a particle
 * emitter; changeEffectEmitting toggles that emitter's emission.
 */
using UnityEngine;

[AddComponentMenu("TankLogic/RenderEvent")]
public class RenderEvent : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	void OnBecameVisible() {
        if (transform.particleEmitter != null)
            return;
		SendMessageUpwards("rendererVisible", transform, SendMessageOptions.DontRequireReceiver);
	}

	void OnBecameInvisible() {
        if (transform.particleEmitter != null)
            return;
		SendMessageUpwards("rendererInvisible", transform, SendMessageOptions.DontRequireReceiver);
	}

	void changeEffectEmitting(bool emit) {
		transform.particleEmitter.emit = emit;
	}
}
