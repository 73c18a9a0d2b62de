/*
 * Forwards NGUI hover, press, click and double-click events from this button to a target object
 * through SendMessage, and swaps a background sprite between normal, hover, pressed and disabled
 * looks. Start replaces the target with the object named "GameView". Clicks and presses go there
 * with a BtnRequset stamped with this object's name. Hover and double-click go through Send with
 * functionName. Requests passed to the setters are kept and reused on every event. isEnabled keeps
 * the component's enabled flag and its collider in step, and tints the button through UpdateColor.
 */
using UnityEngine;

/// <summary>
/// Button Action -- NGUI
/// </summary>


[AddComponentMenu("NGUI/GameKit/UIBtnAction")]
public class UIBtnAction : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Start by the object named "GameView"; if that lookup fails, OnClick and
    /// OnPress send nothing, and Send falls back to this object.
    /// </summary>
    public GameObject target;
    /// <summary>
    /// Message name used by Send; when empty, Send returns without dispatching.
    /// </summary>
    public string functionName;
    /// <summary>
    /// Chooses which of hover-in, hover-out or double-click calls Send; the OnClick value instead
    /// gates the fixed "OnClick" message in OnClick.
    /// </summary>
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;
    /// <summary>
    /// Reads true only when the component is enabled and a collider exists and is enabled; setting
    /// it writes both flags and starts a colour tween.
    /// </summary>
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;

            Collider col = collider;
            return col != null && col.enabled;
        }
        set
        {
            Collider col = collider;

            if (col != null) col.enabled = value;
            enabled = value;
            UpdateColor(value);
        }
    }
    
    public enum Trigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
        OnDoubleClick,
    }
    public int index { get; set; }
    public int state { get; set; }
    /// <summary>
    /// Set in Start so that OnEnable does not refresh the sprite before the first Start has run.
    /// </summary>
    bool mStarted = false;
    bool mHighlighted = false;

    // 携带btn参数
    private BtnRequset mBtnRequest;
    /// <summary>
    /// The press requests have no default, so press messages go out only after the matching setter
    /// has been called.
    /// </summary>
    private BtnRequset mBtnReqPressDown;
    private BtnRequset mBtnReqPressUp;
   

#region Btn skin And Disabled
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public UISprite bgTarget;
    public Color disabledColor = Color.grey;
    
#endregion

    void Start()
    {
        mStarted = true;

        // Runs after inspector values are applied, so any target assigned in the inspector is
        // replaced here.
        target = GameObject.Find("GameView");

    }

    void OnEnable()
    {
        // Re-reads the real highlight state on re-enable, since the pointer may have left while
        // the component was disabled.
        if (mStarted && mHighlighted)
        {
            OnHover(UICamera.IsHighlighted(gameObject));
            UpdateImage();
        }
    }
    
    void OnHover(bool isOver)
    {
        if (enabled)
        {
            // && binds tighter than ||, so this reads as (over and OnMouseOver) or (out and
            // OnMouseOut).
            if (isOver && trigger == Trigger.OnMouseOver ||
                !isOver && trigger == Trigger.OnMouseOut)

                Send();

            mHighlighted = isOver;
            if (!string.IsNullOrEmpty(hoverSprite))
            {
                bgTarget.spriteName = isOver ? hoverSprite : normalSprite;
                bgTarget.MakePixelPerfect();
            }
        }
    }
      
    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            // btnName is overwritten on every press, so a request object shared by several buttons
            // carries the name of the latest sender.
            if (isPressed && target != null && mBtnReqPressDown != null)
			{
                mBtnReqPressDown.btnName = this.name;
                target.SendMessage("OnPressDown", mBtnReqPressDown);
			}

			if (!isPressed && target != null && mBtnReqPressUp != null)
			{
                mBtnReqPressUp.btnName = this.name;
                target.SendMessage("OnPressUp", mBtnReqPressUp);
			}
        }

        // Sprite handling runs even while disabled; release restores the sprite through
        // UpdateImage, which chooses disabled, hover or normal.
        if (!string.IsNullOrEmpty(pressedSprite))
        {
            if (isPressed)
            {
                bgTarget.spriteName = pressedSprite;
                bgTarget.MakePixelPerfect();
            }
            else
            {
                UpdateImage();
            }
        }  
    }

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick && target != null)
		{
            // The first click without a preset request creates one and keeps it, so GetBtnRequest
            // returns it from then on.
            if (mBtnRequest != null)
			{
                mBtnRequest.btnName = this.name;
                target.SendMessage("OnClick", mBtnRequest);
			}
			else
			{
                mBtnRequest = new BtnRequset();
                mBtnRequest.btnName = this.name;
                target.SendMessage("OnClick", mBtnRequest);
			}
		}
    }

    public void UpdateColor(bool shouldBeEnabled)
    {
        // For example, false tweens to disabledColor (grey by default) over 0.1 seconds.
        Color c = shouldBeEnabled ? Color.white : disabledColor;
        TweenColor.Begin(gameObject, 0.1f, c);
    }
    
    void OnDoubleClick()
    {
        if (enabled && trigger == Trigger.OnDoubleClick)
            Send();
    }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        // The fallback is stored in target, so later sends keep using this object.
        if (target == null) target = gameObject;

        if (includeChildren)
        {
            // GetComponentsInChildren includes the target's own transform, so the target and every
            // descendant get the message; DontRequireReceiver avoids errors where no handler
            // exists.
            Transform[] transforms = target.GetComponentsInChildren<Transform>();

            for (int i = 0, imax = transforms.Length; i < imax; ++i)
            {
                Transform t = transforms[i];
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// set btn req
    /// </summary>
    public void SetBtnRequset(BtnRequset requset)
    {
        // A null argument is ignored, so a stored request cannot be cleared through this setter.
        if (requset != null)
		{
            mBtnRequest = requset;
		}
    }

    /// <summary>
    /// get btn request
    /// </summary>
    public BtnRequset GetBtnRequest()
    {
        // Returns null with a logged error if no request was set and no click has created one yet.
        if (mBtnRequest != null)
		{
            return mBtnRequest;
		}

        Debug.LogError("btn request is null");
        return null;
    }

    public void SetBtnRequestPressDown(BtnRequset requestpressdown)
    {
        if (requestpressdown != null)
        {
            mBtnReqPressDown = requestpressdown;
        }
    }

    public BtnRequset GetBtnRequestPressDown()
    {
        return mBtnReqPressDown;
    }

    public void SetBtnRequestPressUp(BtnRequset requestpressup)
    {
        if (requestpressup != null)
        {
            mBtnReqPressUp = requestpressup;
        }
    }

    public BtnRequset GetBtnRequestPressUp()
    {
        return mBtnReqPressUp;
    }

    #region Btn skin function

    void UpdateImage()
    {
        if (bgTarget != null)
        {
            // isEnabled is also false when there is no collider, so such a button shows
            // disabledSprite.
            if (isEnabled)
            {
                // hoverSprite is shown only while highlighted and when it is set; otherwise
                // normalSprite is used.
                bgTarget.spriteName = (UICamera.IsHighlighted(gameObject) && !string.IsNullOrEmpty(hoverSprite)) ? hoverSprite : normalSprite;
            }
            else
            {
                bgTarget.spriteName = disabledSprite;
            }
            bgTarget.MakePixelPerfect();
        }
    }
    #endregion
}
