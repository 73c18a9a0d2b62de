// Stand-in of Unity's legacy Animation (engine host): named clips whose play runs for length/speed seconds of Time.time; nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length;
	}

	/// <summary>One named clip of an Animation and where its play is.</summary>
	public class AnimationState
	{
		float t, at, sp = 1;   // time t at the moment `at` (later time runs at speed sp)
		internal bool on;
		public AnimationClip clip;
		public string name;

		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

		public float length => clip != null ? clip.length : 0;
		float Raw => t + Math.Max(0, Time.time - at) * sp;
		/// <summary>Started and not yet past its end (or its start, when played backwards).</summary>
		internal bool Playing => on && (sp >= 0 ? Raw < length : Raw > 0);

		public float speed { get => sp; set { Rebase(); sp = value; } }
		/// <summary>Seconds into the clip; back at 0 once a play has run out.</summary>
		public float time { get => Playing ? Raw : on ? 0 : t; set { t = value; at = Math.Max(at, Time.time); } }

		void Rebase() { t = time; at = Math.Max(at, Time.time); }

		/// <summary>Plays from where it is, or from the start if its last play ran out; begins at startAt.</summary>
		internal void Start(float startAt)
		{
			if (on && !Playing) t = 0;
			else t = time;
			on = true; at = startAt;
		}

		internal void Stop() { on = false; t = 0; }
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> States = new List<AnimationState>();

		/// <summary>The default clip, played by Play().</summary>
		public AnimationClip clip;

		/// <summary>The state of that name, or null.</summary>
		public AnimationState this[string name] => States.Find(s => s.name == name);

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s != null) s.clip = clip;
			else States.Add(new AnimationState(clip, newName));
		}

		public AnimationClip GetClip(string name) => this[name]?.clip;

		/// <summary>The clips that a prefab carries (set from the view format), each under its asset's name.</summary>
		AnimationClip[] clips { set { foreach (AnimationClip c in value) AddClip(c, c.name); } }

		public bool isPlaying => States.Exists(s => s.Playing);

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			if (clip == null) return false;
			if (States.Find(s => s.clip == clip) == null && this[clip.name] == null) AddClip(clip, clip.name);
			return Play((States.Find(s => s.clip == clip) ?? this[clip.name]).name);
		}

		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

		/// <summary>Stops the others (all are on one layer) and plays the named clip; false when there is none.</summary>
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in States) if (s != state) s.Stop();
			state.Start(Time.time);
			return true;
		}

		/// <summary>Plays at once: there is no blending.</summary>
		public void CrossFade(string animation) => Play(animation);

		public AnimationState PlayQueued(string animation) => PlayQueued(animation, QueueMode.CompleteOthers);

		/// <summary>Plays the named clip once the clips playing now have run out.</summary>
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState state = this[animation];
			if (state == null) return null;
			float end = Time.time;
			if (queue == QueueMode.CompleteOthers)
				foreach (AnimationState s in States)
					if (s.Playing && s.speed > 0) end = Math.Max(end, Time.time + (s.length - s.time) / s.speed);
			state.Stop();
			state.Start(end);
			return state;
		}

		public void Stop() { foreach (AnimationState s in States) s.Stop(); }
		public void Stop(string name) => this[name]?.Stop();
	}
}
