// Stand-in of Unity's particles and audio (engine host): they keep their settings and play for a time in Time.time; nothing shows or sounds.
namespace UnityEngine
{
	/// <summary>Plays for `duration` seconds after Play.</summary>
	public class ParticleSystem : Component
	{
		float end = float.NegativeInfinity;
		public float duration = 5;
		public float emissionRate = 10, startSize = 1, startSpeed = 5;
		public bool isPlaying => Time.time < end;
		public void Play() { end = Time.time + duration; }
		public void Stop() { end = float.NegativeInfinity; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public Vector3 localVelocity, worldVelocity, rndVelocity;
		public float minSize = 0.1f, maxSize = 0.1f;
	}

	public class ParticleAnimator : Component { }

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>Plays its clip for the clip's length, or until Stop when it loops.</summary>
	public class AudioSource : Behaviour
	{
		float end = float.NegativeInfinity;
		public AudioClip clip;
		public bool loop;
		public bool isPlaying => loop ? end > float.NegativeInfinity : Time.time < end;
		public void Play() { end = clip == null ? float.NegativeInfinity : Time.time + clip.length; }
		public void Stop() { end = float.NegativeInfinity; }
		/// <summary>A one-shot sound plays beside the clip and does not count as the source playing.</summary>
		public void PlayOneShot(AudioClip clip) { }
	}

	public class AudioListener : Behaviour { }
}
