using System.Net.Mime;
using UnityEngine;

/// <summary>
/// Tween the slider's value.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Slider")]
[RequireComponent(typeof(UISlider))]
	public class TweenSlider : UITweener
	{
		public float fromVal;
		public float toVal;

		private UISlider mSlider;

		/// <summary>
		/// Cache the slider.
		/// </summary>

		public UISlider cachedSlider
		{
			get
			{
				if (mSlider == null)
				{
					mSlider = GetComponent<UISlider>();
				}
				return mSlider;
			}
		}

		public float val
		{
			get
			{
				return cachedSlider.value;
			}
			set
			{
				cachedSlider.value = value;
			}
		}

		/// <summary>
		/// Tween the value.
		/// </summary>

		protected override void OnUpdate(float factor, bool isFinished) { cachedSlider.value = fromVal * (1f - factor) + toVal * factor; }

		/// <summary>
		/// Start the tweening operation.
		/// </summary>

		static public TweenSlider Begin (GameObject go, float duration, float val)
		{
			TweenSlider comp = UITweener.Begin<TweenSlider>(go, duration);
			// Starts from the slider's current value. OnUpdate interpolates linearly: from 0.2 to
			// 1 at factor 0.5 gives 0.6.
			comp.fromVal = comp.val;
			comp.toVal = val;

			// A zero or negative duration jumps straight to the end value and disables the tween.
			if (duration <= 0f)
			{
				comp.Sample(1f, true);
				comp.enabled = false;
			}
			return comp;
		}
	}
