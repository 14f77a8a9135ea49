/// <summary>
/// Scrolls its own object vertically between two limits, with dragging, flick inertia and a spring
/// back when the pane is pushed past either limit. Reset must be called to set the window size and
/// the limits from the current position. OnScrollStart, called when a touch begins, arms
/// CalculateScroll, which turns finger movement into speed each frame. On release OnTouchRelease
/// turns the smoothed finger speed into a throw, and Scroll then either decays it inside the limits
/// or eases the pane back toward startY or endY. Update also shares the gesture with an optional
/// horizontal child pane and shows each arrow while the pane is more than 32 units from the
/// matching limit.
/// </summary>
[System.Serializable]
public class ScrollPaneSmoothVertical : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject arrowUp;
    public UnityEngine.GameObject arrowDown;
    public ScrollPaneIncrementalHorizontal childPane;
    private float speed;
    /// <summary>
    /// startY is the lower limit and endY the upper; both are set by Reset and are equal when the
    /// content fits the window.
    /// </summary>
    private float startY;
    private float endY;
    private float changeY;
    /// <summary>
    /// changeInstant is the raw movement of the current frame; changeLerp is a smoothed copy that
    /// becomes the throw speed on release.
    /// </summary>
    private float changeInstant;
    private float changeLerp;
    private bool touchingOverScroller;
    private float touchYStart = -1;
    private float touchYPrevious = -1;
    private float touchOffset;
    private UnityEngine.Vector3 touch;
    private int distanceToMove;
    private bool scrolled;
    private UnityEngine.GameObject scrollPane;
    /// <summary>
    /// Set by Reset; Scroll divides the overshoot distance by it to brake an escaping pane.
    /// </summary>
    private float scrollWindowSize;
    public new virtual void Start()
    {
        if (UnityEngine.Screen.width > UnityEngine.Screen.height)
        {
            this.touchOffset = UnityScript.Lang.UnityBuiltins.parseFloat(UnityEngine.Screen.height) / 768;
        }
        else
        {
            this.touchOffset = UnityScript.Lang.UnityBuiltins.parseFloat(UnityEngine.Screen.width) / 768;
        }
        this.gameObject.tag = "ScrollPane";
        this.scrollPane = this.gameObject;
    }
    public new virtual void Update()
    {
        if (UnityEngine.Time.timeScale == 0)
        {
            return;
        }
        this.CalculateScroll();
        // Once one pane passes its drag threshold, the other pane's touch tracking is released, so
        // only one direction scrolls per gesture.
        if (this.childPane)
        {
            if (this.GetScrolled())
            {
                if (this.childPane.GetScroll())
                {
                    this.childPane.OnTouchRelease();
                }
            }
            else
            {
                if (this.GetScroll() && this.childPane.GetScrolled())
                {
                    this.OnTouchRelease();
                }
            }
        }
        this.Scroll();
        // Arrows are updated only when there is a scroll range; otherwise they keep their last
        // state.
        if (this.startY != this.endY)
        {
            if (this.arrowUp)
            {
                this.arrowUp.renderer.enabled = (this.scrollPane.transform.localPosition.y > this.startY + 32);
            }
            if (this.arrowDown)
            {
                this.arrowDown.renderer.enabled = (this.scrollPane.transform.localPosition.y < this.endY - 32);
            }
        }
    }
    public new virtual void OnScrollStart()
    {
        this.touchingOverScroller = true;
        this.distanceToMove = 0;
    }
    private void CalculateScroll()
    {
        if (!this.touchingOverScroller)
        {
            return;
        }
        // Exactly one touch counts, and the mouse button is read only when there are no touches.
        bool touching = UnityEngine.Input.touchCount == 1;
        float xx = -1;
        float yy = -1;
        if (touching)
        {
            xx = UnityEngine.Input.touches[0].position.x;
            yy = UnityEngine.Input.touches[0].position.y;
        }
        if (UnityEngine.Input.touchCount == 0)
        {
            touching = UnityEngine.Input.GetMouseButton(0);
            xx = -1;
            yy = -1;
            if (touching)
            {
                xx = UnityEngine.Input.mousePosition.x;
                yy = UnityEngine.Input.mousePosition.y;
            }
        }
        if (this.touchYStart == -1)
        {
            this.touchYStart = yy;
        }
        if (!touching)
        {
            this.OnTouchRelease();
        }
        if (!touching)
        {
            return;
        }
        if (!(this.touchYPrevious >= 0))
        {
            this.touchYPrevious = yy;
        }
        // changeInstant moves the pane exactly with the finger, while changeLerp eases toward the
        // same delta by 20*dt per frame (about a third at 60 fps), so the throw reflects the last
        // few frames rather than a single jittery one.
        this.changeInstant = (yy - this.touchYPrevious) / this.touchOffset * 1;
        this.changeLerp = UnityEngine.Mathf.Lerp(this.changeLerp, (yy - this.touchYPrevious) / this.touchOffset * 1, 20 * UnityEngine.Time.deltaTime);
        if (this.scrolled)
        {
            this.speed = this.changeInstant;
        }
        else
        {
            this.speed = 0;
        }
        // 6 raw screen pixels from the touch start begin the drag and broadcast OnTouchOut so
        // buttons under the finger cancel their press.
        if (!this.scrolled)
        {
            float dist = UnityEngine.Vector3.Distance(new UnityEngine.Vector2(this.touchYPrevious, (float)0), new UnityEngine.Vector2(this.touchYStart, (float)0));
            if (dist > 6)
            {
                this.scrolled = true;
                this.gameObject.BroadcastMessage("OnTouchOut", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
        this.touchYPrevious = yy;
    }
    public new virtual void OnTouchRelease()
    {
        // The throw is capped at 120 units per frame in either direction.
        float maxThrowSpeed = 120;
        if (this.changeLerp > maxThrowSpeed)
        {
            this.changeLerp = maxThrowSpeed;
        }
        else
        {
            if (this.changeLerp < -maxThrowSpeed)
            {
                this.changeLerp = -maxThrowSpeed;
            }
        }
        // This value is replaced just below: a release before the drag threshold was passed leaves
        // speed at 0.
        this.speed = this.changeLerp;
        if (this.scrolled)
        {
            this.speed = this.changeLerp;
        }
        else
        {
            this.speed = 0;
        }
        this.scrolled = false;
        this.changeInstant = 0;
        this.changeLerp = 0;
        this.touchYStart = -1;
        this.touchYPrevious = -1;
        this.touchingOverScroller = false;
        // Throws of magnitude 6 (5% of the cap) or less are dropped; e.g. changeLerp 5 stops the
        // pane, while 30 carries on gliding.
        if (!(this.scrollPane.transform.localPosition.y >= this.startY) && !(this.speed > maxThrowSpeed * 0.05f) && !(this.speed <= 0))
        {
            this.speed = 0;
        }
        if (!(this.scrollPane.transform.localPosition.y <= this.endY) && !(this.speed < -maxThrowSpeed * 0.05f) && !(this.speed >= 0))
        {
            this.speed = 0;
        }
        if (!(UnityEngine.Mathf.Abs(this.speed) > maxThrowSpeed * 0.05f))
        {
            this.speed = 0;
        }
    }
    public new virtual void Scroll()
    {
        float dist = 0;
        float decreaserM = 0;
        UnityEngine.Vector3 tempPos;
        // After release, a pane below startY moving up or standing still eases toward startY by
        // 6*dt of the gap per frame and snaps within 0.2; above endY the same happens toward endY;
        // between the limits the speed decays.
        if (!this.touchingOverScroller)
        {
            if (!(this.scrollPane.transform.localPosition.y >= this.startY))
            {
                if (!(this.speed < 0))
                {
                    float val = 6f;
                    float moveY = UnityEngine.Mathf.Lerp(this.scrollPane.transform.localPosition.y, this.startY, UnityEngine.Time.deltaTime * val);
                    tempPos = this.scrollPane.transform.localPosition;
                    tempPos.y = moveY;
                    this.scrollPane.transform.localPosition = tempPos;
                    dist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(0, this.scrollPane.transform.localPosition.y), new UnityEngine.Vector2(0, this.startY));
                    if (!(dist >= 0.2f))
                    {
                        tempPos = this.scrollPane.transform.localPosition;
                        tempPos.y = this.startY;
                        this.scrollPane.transform.localPosition = tempPos;
                    }
                }
            }
            else
            {
                if (!(this.scrollPane.transform.localPosition.y <= this.endY))
                {
                    if (!(this.speed > 0))
                    {
                        float val = 6f;
                        float moveY = UnityEngine.Mathf.Lerp(this.scrollPane.transform.localPosition.y, this.endY, UnityEngine.Time.deltaTime * val);
                        tempPos = this.scrollPane.transform.localPosition;
                        tempPos.y = moveY;
                        this.scrollPane.transform.localPosition = tempPos;
                        dist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(0, this.scrollPane.transform.localPosition.y), new UnityEngine.Vector2(0, this.endY));
                        if (!(dist >= 0.2f))
                        {
                            tempPos = this.scrollPane.transform.localPosition;
                            tempPos.y = this.endY;
                            this.scrollPane.transform.localPosition = tempPos;
                        }
                    }
                }
                else
                {
                    // The speed moves toward zero by 8*dt*max(1, |speed|/8) per frame, so slow
                    // speeds lose 8 units per second and fast ones lose about their own size per
                    // second; e.g. speed 40 at 60 fps loses 0.667 per frame.
                    decreaserM = UnityEngine.Mathf.Abs(this.speed) / 8;
                    if (!(decreaserM >= 1))
                    {
                        decreaserM = 1;
                    }
                    this.speed = UnityEngine.Mathf.MoveTowards(this.speed, 0, UnityEngine.Time.deltaTime * 8 * decreaserM);
                }
            }
        }
        if (this.speed != 0)
        {
            // Moving further out past startY: while dragging, the pane keeps 40% of the speed as
            // resistance; after release the speed is braked by the overshoot as a fraction of the
            // window, at least 10*dt, and zeroed once slower than 3 so the spring back can take
            // over.
            if (!(this.scrollPane.transform.localPosition.y >= this.startY))
            {
                if (!(this.speed >= 0))
                {
                    dist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(0, this.scrollPane.transform.localPosition.y), new UnityEngine.Vector2(0, this.startY));
                    if (this.touchingOverScroller)
                    {
                        this.speed -= this.speed * 0.6f;
                        if (!(this.speed <= 0))
                        {
                            this.speed = 0;
                        }
                    }
                    else
                    {
                        // E.g. window 600 and overshoot 60 remove 10% of the speed per frame.
                        decreaserM = dist / this.scrollWindowSize;
                        if (!(decreaserM >= 10 * UnityEngine.Time.deltaTime))
                        {
                            decreaserM = 10 * UnityEngine.Time.deltaTime;
                        }
                        this.speed -= this.speed * decreaserM;
                        if (!(this.speed <= -3))
                        {
                            this.speed = 0;
                        }
                    }
                }
            }
            else
            {
                // Mirrors the case above for a pane moving further out past endY.
                if (!(this.scrollPane.transform.localPosition.y <= this.endY) && !(this.speed <= 0))
                {
                    dist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(0, this.scrollPane.transform.localPosition.y), new UnityEngine.Vector2(0, this.endY));
                    if (this.touchingOverScroller)
                    {
                        this.speed -= this.speed * 0.6f;
                        if (!(this.speed >= 0))
                        {
                            this.speed = 0;
                        }
                    }
                    else
                    {
                        decreaserM = dist / this.scrollWindowSize;
                        if (!(decreaserM >= 10 * UnityEngine.Time.deltaTime))
                        {
                            decreaserM = 10 * UnityEngine.Time.deltaTime;
                        }
                        this.speed -= this.speed * decreaserM;
                        if (!(this.speed >= 3))
                        {
                            this.speed = 0;
                        }
                    }
                }
            }
            float newY = this.scrollPane.transform.localPosition.y + this.speed;
            this.scrollPane.transform.localPosition = new UnityEngine.Vector3(this.scrollPane.transform.localPosition.x, newY, this.scrollPane.transform.localPosition.z);
        }
    }
    /// <summary>
    /// Takes the limits from the current local y: startY is that y, and endY is startY +
    /// contentSize - windowSize but never below startY. E.g. window 600 and content 1000 at y 0
    /// give endY 400, while content 500 gives endY 0 and no range. Any speed is stopped.
    /// </summary>
    public new virtual void Reset(float windowSize, float contentSize)
    {
        this.scrollWindowSize = windowSize;
        this.startY = this.transform.localPosition.y;
        this.endY = this.startY + contentSize - this.scrollWindowSize;
        if (!(this.endY >= this.startY))
        {
            this.endY = this.startY;
        }
        this.speed = 0;
    }
    public new virtual bool GetScroll()
    {
        // True from OnScrollStart until the touch is released.
        return this.touchingOverScroller;
    }
    public new virtual bool GetScrolled()
    {
        return this.scrolled;
    }
    public new virtual void Main()
    {
    }
    public ScrollPaneSmoothVertical()
    {
    }
}
