/// <summary>
/// Turns touch events into messages and shows a pressed look by picking a cell of a sprite-sheet
/// texture. OnTouchDown, OnTouchOut and OnTouchUp each send a configured method name, with an
/// optional string argument, to a target found by tag in Awake or set directly through the
/// Set…Target2 methods; out and up send only while a press is active. SetState shows column 1 of
/// the sheet for "on" and column 0 otherwise, and SetSelected pins the button to "on". Optional
/// RadioOn and RadioOff children found in Awake are switched by SetRadio.
/// </summary>
[System.Serializable]
public class TouchButtonSpriteSheet : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Each event has a target tag, a method name and a string argument; an empty function name
    /// sends nothing, and an empty argument sends the message without one.
    /// </summary>
    public string downTargetTag = string.Empty;
    public string downFunction = string.Empty;
    public string downArgument = string.Empty;
    private UnityEngine.GameObject downTarget;
    public string outTargetTag = string.Empty;
    public string outFunction = string.Empty;
    public string outArgument = string.Empty;
    private UnityEngine.GameObject outTarget;
    public string upTargetTag = string.Empty;
    public string upFunction = string.Empty;
    public string upArgument = string.Empty;
    private UnityEngine.GameObject upTarget;
    private bool pressing;
    /// <summary>
    /// Grid size of the sprite sheet; only row 0 and columns 0 and 1 are ever shown.
    /// </summary>
    public int columns = 2;
    public int rows = 1;
    public bool animateOnInput = true;
    private bool selected;
    private bool @checked;
    private string currentState = "off";
    private UnityEngine.GameObject radioOff;
    private UnityEngine.GameObject radioOn;
    /// <summary>
    /// When true the button keeps its "on" look after release; otherwise it returns to "off" after
    /// unstickDelay seconds.
    /// </summary>
    public bool stickToDownStateWhenReleased = true;
    public float unstickDelay;
    public new virtual void Awake()
    {
        this.SetDownTarget(this.downTargetTag);
        this.SetOutTarget(this.outTargetTag);
        this.SetUpTarget(this.upTargetTag);
        object childObj;
        UnityEngine.Transform child = null;
        string childName;
        System.Collections.IEnumerator children = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(this.transform);
        while (children.MoveNext())
        {
            childObj = children.Current;
            child = ((UnityEngine.Transform)(childObj));
            UnityScript.Lang.UnityRuntimeServices.Update(children, childObj);
            childName = child.gameObject.name;
            if (childName == "RadioOn")
            {
                this.radioOn = child.gameObject;
                continue;
            }
            else
            {
                if (childName == "RadioOff")
                {
                    this.radioOff = child.gameObject;
                }
            }
        }
        this.SetState("off");
        // SetRadio is called only when a RadioOn child was found.
        if (this.radioOn)
        {
            this.SetRadio("off");
        }
    }
    public new virtual void OnTouchDown()
    {
        // Nothing is sent without both a target and a function name.
        if (this.downTarget && this.downFunction.Length != 0)
        {
            if (this.downArgument.Length != 0)
            {
                this.downTarget.SendMessage(this.downFunction, this.downArgument, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                this.downTarget.SendMessage(this.downFunction, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
        this.pressing = true;
        if (this.animateOnInput)
        {
            this.SetState("on");
        }
    }
    public new virtual void OnTouchOut()
    {
        // Out fires only during an active press; the scroll panes' OnTouchOut broadcast cancels a
        // press this way, so a later OnTouchUp sends nothing.
        if (this.pressing && this.outTarget && this.outFunction.Length != 0)
        {
            if (this.outArgument.Length != 0)
            {
                this.outTarget.SendMessage(this.outFunction, this.outArgument, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                this.outTarget.SendMessage(this.outFunction, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
        this.pressing = false;
        // A selected button keeps its "on" look.
        if (!this.selected && this.animateOnInput)
        {
            this.SetState("off");
        }
    }
    public new virtual System.Collections.IEnumerator OnTouchUp()
    {
        if (this.pressing && this.upTarget && this.upFunction.Length != 0)
        {
            if (this.upArgument.Length != 0)
            {
                this.upTarget.SendMessage(this.upFunction, this.upArgument, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                this.upTarget.SendMessage(this.upFunction, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
        this.pressing = false;
        // Runs as a coroutine: with animation on and no sticking, it waits unstickDelay seconds
        // and turns the button off only if it was not pressed again during the wait.
        if (!this.animateOnInput || this.stickToDownStateWhenReleased)
        {
            yield break;
        }
        yield return new UnityEngine.WaitForSeconds(this.unstickDelay);
        if (!this.pressing)
        {
            this.SetState("off");
        }
    }
    public virtual bool GetPressing()
    {
        return this.pressing;
    }
    public virtual void SetState(string state)
    {
        // Selection overrides any requested state.
        if (this.selected)
        {
            state = "on";
        }
        // With columns 2 and rows 1 the scale is (0.5, 1); "on" gives the offset (0.5, 0) and
        // "off" (0, 0). Texture offsets count from the bottom, so 1 - scale.y - row*scale.y
        // selects the top row for row 0.
        UnityEngine.Vector2 scale = new UnityEngine.Vector2(1.0f / UnityScript.Lang.UnityBuiltins.parseFloat(this.columns), 1.0f / UnityScript.Lang.UnityBuiltins.parseFloat(this.rows));
        float row = 0;
        float column = 0;
        if (state == "on")
        {
            column = 1;
        }
        else
        {
            if (state == "off")
            {
                column = 0;
            }
            else
            {
                column = 0;
            }
        }
        if (this.renderer)
        {
            UnityEngine.Vector2 offset = new UnityEngine.Vector2(column * scale.x, 1.0f - scale.y - row * scale.y);
            this.renderer.material.SetTextureOffset("_MainTex", offset);
            this.renderer.material.SetTextureScale("_MainTex", scale);
        }
        this.currentState = state;
    }
    public virtual void SetRadio(string state)
    {
        // "on" shows RadioOn and hides RadioOff, and any other string does the reverse;
        // currentState is the same field SetState writes.
        if (state == "on")
        {
            this.radioOn.SetActiveRecursively(true);
            this.radioOff.SetActiveRecursively(false);
        }
        else
        {
            if (state == "off")
            {
                this.radioOn.SetActiveRecursively(false);
                this.radioOff.SetActiveRecursively(true);
            }
            else
            {
                this.radioOn.SetActiveRecursively(false);
                this.radioOff.SetActiveRecursively(true);
            }
        }
        this.currentState = state;
    }
    public virtual void SetSelected(string value)
    {
        // Only the exact string "true" selects; taking a string lets another button's message with
        // a string argument call this.
        if (value == "true")
        {
            this.selected = true;
            this.SetState("on");
        }
        else
        {
            this.selected = false;
            this.SetState("off");
        }
    }
    public virtual void SetDownTarget(string tag)
    {
        // An empty tag leaves the current target unchanged; the lookup happens at the time of the
        // call.
        if (tag.Length != 0)
        {
            this.downTarget = UnityEngine.GameObject.FindWithTag(tag);
        }
    }
    public virtual void SetOutTarget(string tag)
    {
        if (tag.Length != 0)
        {
            this.outTarget = UnityEngine.GameObject.FindWithTag(tag);
        }
    }
    public virtual void SetUpTarget(string tag)
    {
        if (tag.Length != 0)
        {
            this.upTarget = UnityEngine.GameObject.FindWithTag(tag);
        }
    }
    /// <summary>
    /// Assigns the target directly, so passing null clears it.
    /// </summary>
    public virtual void SetDownTarget2(UnityEngine.GameObject obj)
    {
        this.downTarget = obj;
    }
    public virtual void SetOutTarget2(UnityEngine.GameObject obj)
    {
        this.outTarget = obj;
    }
    public virtual void SetUpTarget2(UnityEngine.GameObject obj)
    {
        this.upTarget = obj;
    }
    public new virtual void Main()
    {
    }
}
