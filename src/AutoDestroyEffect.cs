/*
 * A pooled particle effect that counts down a lifetime each frame, unless paused, and returns
 * itself to its pool once that time runs out.
 */
using UnityEngine;

public class AutoDestroyEffect : ObjectFromPool {

	[SerializeField] private ParticleSystem[] systems;
	[SerializeField] private float forcedRemoveTime = -1f;

	private float lifetime;
	private ParticleSystem mainSystem;

	public bool IsPaused { get; set; }

	public ParticleSystem MainSystem {
		get {
			if(mainSystem == null) {
				mainSystem = GetComponent<ParticleSystem>();
			}
			return mainSystem;
		}
	}

	void Update () {

		if(IsPaused)
			return;

		lifetime -= Time.deltaTime;

		if(lifetime < 0)
			ReturnToPool();
	}

	/// <summary>
	/// A positive forcedRemoveTime sets the lifetime and starts no systems. Otherwise every system
	/// plays and the lifetime becomes the longest duration, so durations of 1.5 and 2 give 2.
	/// </summary>
	public override void OnCreateFromPool () {
		if(forcedRemoveTime > 0) {
			lifetime = forcedRemoveTime;
		} else {
			foreach(ParticleSystem system in systems) {
				if(system.duration > lifetime) {
					lifetime = system.duration;
				}
				system.Play();
			}
		}
	}

	public override void OnReturnToPool () {
		StopSystems();
	}

	public void StopSystems() {
		foreach(ParticleSystem system in systems) {
			system.Stop();
		}
	}
}
