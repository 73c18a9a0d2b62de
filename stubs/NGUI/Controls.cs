// Replacement of NGUI's UIButton, UIButtonScale, UIToggle, UISlider, UIInput and UIPlayAnimation: they react to the
// OnClick/OnPress/OnHover messages that UICamera.Notify sends and keep their values.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (enabled) EventDelegate.Execute(onClick);
	}
}

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
	Vector3 mScale;
	bool mStarted;

	void Start()
	{
		mScale = transform.localScale;
		mStarted = true;
	}

	void OnPress(bool isPressed) { ScaleBy(isPressed ? pressed : UICamera.IsHighlighted(gameObject) ? hover : Vector3.one); }

	void OnHover(bool isOver) { ScaleBy(isOver ? hover : Vector3.one); }

	void ScaleBy(Vector3 k)
	{
		if (enabled && mStarted)
			TweenScale.Begin(gameObject, duration, Vector3.Scale(mScale, k));
	}
}

public class UIToggle : MonoBehaviour
{
	static List<UIToggle> mList = new List<UIToggle>();

	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	/// <summary>Toggles of one non-zero group are exclusive: switching one on switches the others off.</summary>
	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>The project's addition: how long activeSprite takes to fade in or out.</summary>
	public float durTime = 0.15f;

	bool mIsActive = true;
	bool mStarted;
	bool mCanCallBack = true;

	/// <summary>The project's addition: a flag that the onChange receivers read (and set back) to skip their own
	/// reports of one change. The toggle keeps it and still runs onChange.</summary>
	public bool CanCallBack() { return mCanCallBack; }

	public void SetCanCallBack(bool canCallBack) { mCanCallBack = canCallBack; }

	/// <summary>Before Start this sets startsActive. In a group a toggle cannot be switched off directly, only by
	/// another one of its group switching on.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value) Set(value, false);
		}
	}

	void OnEnable() { mList.Add(this); }

	void OnDisable() { mList.Remove(this); }

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive, true);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state, bool instant)
	{
		if (!mStarted)
		{
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (UIToggle t in mList.ToArray())
				if (t != this && t.group == group) t.Set(false, false);
		mIsActive = state;
		if (activeSprite != null)
		{
			if (instant || durTime <= 0f) activeSprite.alpha = state ? 1f : 0f;
			else TweenAlpha.Begin(activeSprite.gameObject, durTime, state ? 1f : 0f);
		}
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	/// <summary>From 0 (empty) to 1 (full).</summary>
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }

	/// <summary>NGUI 2's name of value.</summary>
	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	[SerializeField] string mValue = "";

	/// <summary>The typed text, shown by label.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			mValue = value ?? "";
			if (label != null) label.text = mValue;
		}
	}

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
	}
}

public class UIPlayAnimation : MonoBehaviour
{
	public Animation target;
	public string clipName;

	void Start()
	{
		if (target == null) target = GetComponentInChildren<Animation>();
	}

	void OnClick()
	{
		if (!enabled || target == null) return;
		if (string.IsNullOrEmpty(clipName)) target.Play();
		else target.Play(clipName);
	}
}
