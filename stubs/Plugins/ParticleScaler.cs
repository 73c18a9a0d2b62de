// Replacement of the ParticleScaler asset-store script: when changeScale is set, scales the particle sizes under its object by
// particleScale once, in its next Update.
using UnityEngine;

public class ParticleScaler : MonoBehaviour
{
	public float particleScale = 1f;
	public bool changeScale;

	void Update()
	{
		if (!changeScale) return;
		changeScale = false;
		foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.startSize *= particleScale;
		foreach (ParticleEmitter e in GetComponentsInChildren<ParticleEmitter>())
		{
			e.minSize *= particleScale;
			e.maxSize *= particleScale;
		}
	}
}
