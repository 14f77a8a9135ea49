/// <summary>
/// Moves a row of items horizontally one page at a time: a drag slides every item together, and on
/// release the row glides until one item sits on the start position. Start records the first item's
/// x as that snap point. OnScrollStart, called when a touch begins, arms dragging, and each Update
/// reads input in OnTouchStay, settles which of this pane and its vertical parent keeps the
/// gesture, then runs Scroll and Page. OnTouchRelease asks Target for the next item, and Scroll
/// then carries the row toward it each frame; ScrollBtnsInDirection and SetPage set next directly.
/// The btns array keeps the items in left-to-right layout order and is rotated when items wrap
/// around.
/// </summary>
[System.Serializable]
public class ScrollPaneIncrementalHorizontal : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// The pages in left-to-right order; Start reads items[0], so the array needs at least one
    /// element before Start runs.
    /// </summary>
    public UnityEngine.GameObject[] items;
    /// <summary>
    /// Optional vertical pane that tracks the same touch; Update releases whichever of the two
    /// panes has not yet passed its drag threshold.
    /// </summary>
    public ScrollPaneSmoothVertical parentPane;
    private bool loop;
    /// <summary>
    /// Gap between neighbouring items and the length of one page step; it also sets the snap speed
    /// (4 spacings per second) and the slowdown zone (a quarter spacing).
    /// </summary>
    private float spacing = 768;
    /// <summary>
    /// Number of items visible at once; without loop the last index a drag or step can settle on is
    /// btns.length - spacesInView.
    /// </summary>
    private int spacesInView = 1;
    /// <summary>
    /// Working copy of items whose order follows the layout; index 0 is the leftmost item, which
    /// Scroll moves first when the row moves left.
    /// </summary>
    private UnityScript.Lang.Array btns = new UnityScript.Lang.Array();
    private float speed;
    private float touchOffset;
    private bool scroll;
    private bool scrolled;
    /// <summary>
    /// A value of -1 means no sample has been taken for this touch yet; OnTouchRelease restores
    /// both to -1.
    /// </summary>
    private float touchXStart = -1;
    private float touchXPrevious = -1;
    private float startX;
    private float changeX;
    /// <summary>
    /// Seconds the current drag has lasted; Target treats 0.25 s or less as a flick.
    /// </summary>
    private float touchTime;
    /// <summary>
    /// current is the item the row is settled on or was dragged from; next is the item Scroll
    /// glides to once the finger is up.
    /// </summary>
    private UnityEngine.GameObject current;
    private UnityEngine.GameObject next;
    /// <summary>
    /// Scales the snap speed; it is set by Target, ScrollBtnsInDirection and SetPage.
    /// </summary>
    private float speedMultiplier = 1;
    public new virtual void Awake()
    {
    }
    public new virtual void Start()
    {
        // Divides by 768 of the shorter screen side, so finger movement is measured in 768-based
        // units; e.g. on a landscape screen 1536 pixels high, a 20-pixel move becomes 10 units.
        if (UnityEngine.Screen.width > UnityEngine.Screen.height)
        {
            this.touchOffset = UnityScript.Lang.UnityBuiltins.parseFloat(UnityEngine.Screen.height) / 768;
        }
        else
        {
            this.touchOffset = UnityScript.Lang.UnityBuiltins.parseFloat(UnityEngine.Screen.width) / 768;
        }
        UnityEngine.GameObject firstBtn = this.items[0];
        this.startX = firstBtn.transform.localPosition.x;
        this.current = firstBtn;
        this.next = firstBtn;
        this.btns = new UnityScript.Lang.Array(this.items);
    }
    public new virtual void Update()
    {
        // While time is paused no input is read and nothing moves.
        if (UnityEngine.Time.timeScale == 0)
        {
            return;
        }
        this.OnTouchStay();
        // Once this pane has passed its drag threshold, a parent that is still tracking the touch
        // is released; if the parent passed its threshold first, this pane releases itself.
        if (this.parentPane)
        {
            if (this.GetScrolled())
            {
                if (this.parentPane.GetScroll())
                {
                    this.parentPane.OnTouchRelease();
                }
            }
            else
            {
                if (this.GetScroll() && this.parentPane.GetScrolled())
                {
                    this.OnTouchRelease();
                }
            }
        }
        // Scroll runs after input so this frame's movement uses the speed just computed.
        this.Scroll();
        this.Page();
    }
    /// <summary>
    /// Picks the item nearest startX as both current and next, so a drag that starts mid-glide
    /// continues from the item actually in view, and forwards the call so the parent tracks the
    /// same touch.
    /// </summary>
    public new virtual void OnScrollStart()
    {
        this.scroll = true;
        int id = 0;
        float dist = 0;
        UnityEngine.GameObject btn = null;
        {
            for (int i = 0; i < this.btns.length; i++)
            {
                btn = ((UnityEngine.GameObject)(this.btns[i]));
                float distT = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(btn.transform.localPosition.x, 0), new UnityEngine.Vector2(this.startX, 0));
                if (i == 0 || dist > distT)
                {
                    dist = distT;
                    id = i;
                }
            }
        }
        btn = ((UnityEngine.GameObject)(this.btns[id]));
        this.current = btn;
        this.next = current;
        this.touchTime = 0;
        if (this.parentPane)
        {
            this.parentPane.OnScrollStart();
        }
    }
    private void OnTouchStay()
    {
        if (!this.scroll)
        {
            return;
        }
        // Only exactly one touch counts; with two or more touches, touching stays false and the
        // drag is released. The mouse button is read only when there are no touches.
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
        // The first sampled frame records where the touch began, which the drag threshold and
        // Target measure from.
        if (this.touchXStart == -1)
        {
            this.touchXStart = xx;
        }
        if (!touching)
        {
            this.OnTouchRelease();
        }
        if (!touching) { 
            return; 
        }
        // On the first moving frame previous equals the current x, so changeX starts at 0.
        if (!(touchXPrevious >= 0))
        {
            this.touchXPrevious = xx;
        }
        // Lerp with t = 1 returns its target, so changeX is just this frame's finger movement in
        // scaled units.
        this.changeX = UnityEngine.Mathf.Lerp(this.changeX, (xx - this.touchXPrevious) / this.touchOffset * 1, 1);
        // Until the threshold is passed the row stays still, so a tap on an item does not nudge
        // it.
        if (this.scrolled)
        {
            this.speed = this.changeX;
        }
        else
        {
            this.speed = 0;
        }
        if (!this.scrolled)
        {
            // The threshold is 6 raw screen pixels from the touch start, not scaled; crossing it
            // broadcasts OnTouchOut to this object and its children so buttons under the finger
            // drop their press.
            float dist = UnityEngine.Vector3.Distance(new UnityEngine.Vector2(this.touchXPrevious, 0), new UnityEngine.Vector2(this.touchXStart, 0));
            if (dist > 6)
            {
                this.scrolled = true;
                this.gameObject.BroadcastMessage("OnTouchOut", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }
        this.touchXPrevious = xx;
        this.touchTime += UnityEngine.Time.deltaTime;
    }
    public new virtual void OnTouchRelease()
    {
        // Target runs before the resets because it reads touchTime, scrolled, touchXStart and
        // touchXPrevious.
        this.Target();
        this.scrolled = false;
        this.changeX = 0;
        this.touchXStart = -1;
        this.touchXPrevious = -1;
        // Clearing scroll hands the row to the snap branch of Scroll from the next frame on.
        this.scroll = false;
    }
    public new virtual void Scroll()
    {
        if (!this.scroll)
        {
            // When not dragging, next is adopted as current and c becomes the signed distance to
            // startX: positive when current sits left of startX, so the row must move right (dir
            // 1).
            this.current = next;
            int dir = 1;
            float c = 0;
            c = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(this.current.transform.localPosition.x, 0), new UnityEngine.Vector2(this.startX, 0));
            if (!(this.startX >= this.current.transform.localPosition.x))
            {
                c *= -1;
                dir = -1;
            }
            // The base glide is 4 spacings per second; between 1 unit and a quarter spacing away
            // it is scaled by |c|/(spacing/4), e.g. spacing 768 and |c| 96 give half speed.
            this.speed = this.spacing * 4 * UnityEngine.Time.deltaTime * dir;
            if (!(UnityEngine.Mathf.Abs(c) <= 1) && !(UnityEngine.Mathf.Abs(c) >= this.spacing * 0.25f)) { 
                float m = UnityEngine.Mathf.Abs(c) / (this.spacing * 0.25f);
                this.speed *= m;
            }
            this.speed *= this.speedMultiplier;
            // Capping the step at c makes the last frame land exactly on startX; when c is 0 the
            // speed is 0 and nothing moves.
            if (!(UnityEngine.Mathf.Abs(this.speed) <= UnityEngine.Mathf.Abs(c)))
            {
                this.speed = c;
            }
        }
        
        if (this.speed != 0)
        {
            UnityEngine.GameObject btn = null;
            UnityEngine.GameObject nextBtn = null;
            UnityEngine.GameObject tempBtn = null;
            int i = default(int);
            UnityEngine.Vector3 tempPos;
            if (!(this.speed >= 0))
            {
                // Without loop, once the item at index length - spacesInView has passed left of
                // startX, a drag keeps only 40% of its speed, so pulling past the last page meets
                // resistance.
                if (this.scroll && !this.loop)
                {
                    btn = ((UnityEngine.GameObject)(this.btns[(this.btns.length - this.spacesInView)]));
                    if (btn.transform.localPosition.x < this.startX)
                    {
                        this.speed -= this.speed * 0.6f;
                    }
                }
                // Only the first item moves by speed; every later item is placed one spacing right
                // of its left neighbour, so the gaps stay exact.
                btn = ((UnityEngine.GameObject)(this.btns[0]));
                tempPos = btn.transform.position;
                tempPos.x = btn.transform.position.x + this.speed;
                btn.transform.position = tempPos;
                i = 1;
                for (; i < this.btns.length; i++)
                {
                    nextBtn = ((UnityEngine.GameObject)(this.btns[i]));
                    tempBtn = ((UnityEngine.GameObject)(this.btns[(i - 1)]));
                    tempPos = nextBtn.transform.position;
                    tempPos.x = tempBtn.transform.position.x + this.spacing;
                    nextBtn.transform.position = tempPos;
                }
                if (this.loop)
                { 
                    // With loop, once the first item is two or more spacings left of startX it is
                    // placed after the last item and moved to the array end: reverse-pop-reverse
                    // removes the first element and push appends it.
                    if (!(btn.transform.position.x > -(this.spacing * 2) + startX))
                    {
                        nextBtn = ((UnityEngine.GameObject)(this.btns[(this.btns.length - 1)]));
                        tempPos = btn.transform.position;
                        tempPos.x = nextBtn.transform.position.x + this.spacing;
                        btn.transform.position = tempPos;
                        this.btns.reverse();
                        this.btns.pop();
                        this.btns.reverse();
                        this.btns.push(btn);
                    }
                }
            }
            else
            {
                // Moving right mirrors the left case: the leftmost item resists when past startX,
                // the last item moves by speed, and the others are laid out to its left.
                if (!(this.speed <= 0))
                {
                    if (this.scroll && !this.loop)
                    {
                        btn = ((UnityEngine.GameObject)(this.btns[0]));
                        if (btn.transform.localPosition.x > this.startX)
                        {
                            this.speed -= this.speed * 0.6f;
                        }
                    }
                    btn = ((UnityEngine.GameObject)(this.btns[(this.btns.length - 1)]));
                    tempPos = btn.transform.position;
                    tempPos.x = btn.transform.position.x + this.speed;
                    btn.transform.position = tempPos;
                    i = this.btns.length - 2;
                    for (; i > -1; i--)
                    {
                        nextBtn = ((UnityEngine.GameObject)(this.btns[i]));
                        tempBtn = ((UnityEngine.GameObject)(this.btns[(i + 1)]));
                        tempPos = nextBtn.transform.position;
                        tempPos.x = tempBtn.transform.position.x - this.spacing;
                        nextBtn.transform.position = tempPos;
                    }
                    if (this.loop)
                    { 
                        // With loop, once the last item is beyond spacing*(length-1)+startX it is
                        // placed before the first and moved to the array front (pop removes it,
                        // reverse-push-reverse prepends it); e.g. 3 items, spacing 768 and startX
                        // 0 give a limit of 1536.
                        if (!(btn.transform.position.x <= this.spacing * (this.btns.length - 1) + this.startX))
                        {
                            nextBtn = ((UnityEngine.GameObject)(this.btns[0]));
                            tempPos = btn.transform.position;
                            tempPos.x = nextBtn.transform.position.x - this.spacing;
                            btn.transform.position = tempPos;
                            this.btns.pop();
                            this.btns.reverse();
                            this.btns.push(btn);
                            this.btns.reverse();
                        }
                    }
                }
            }
        }
    }
    private void Target()
    {
        int id = 0;
        UnityEngine.GameObject btn = null;
        int targetId = 0;
        float nearestDist = 0;
        // A slow drag (over 0.25 s) settles on the item nearest startX; without loop, indices past
        // the last page are skipped.
        if (!(this.touchTime <= 0.25f))
        { 
            {
                for (id = 0; id < this.btns.length; id++)
                {
                    if (!this.loop && id > this.btns.length - this.spacesInView)
                    {
                        continue;
                    }
                    btn = ((UnityEngine.GameObject)(this.btns[id]));
                    float distT = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(btn.transform.localPosition.x, 0), new UnityEngine.Vector2(this.startX, 0));
                    if (id == 0 || nearestDist > distT)
                    {
                        nearestDist = distT;
                        targetId = id;
                    }
                }
            }
            this.next = ((UnityEngine.GameObject)(this.btns[targetId]));
        }
        else if (this.scrolled && this.touchXStart != this.touchXPrevious)
        {
            int dir = 1;
            if (!(this.touchXPrevious <= this.touchXStart))
            {
                dir = -1;
            }
            {
                for (id = 0; id < this.btns.length; id++)
                {
                    btn = ((UnityEngine.GameObject)(this.btns[id]));
                    // If current is not in btns, targetId stays 0.
                    if (btn == this.current)
                    {
                        targetId = id + dir;
                        if (targetId < 0)
                        {
                            if (this.loop)
                            {
                                targetId = this.btns.length - 1;
                            }
                            else
                            {
                                targetId = 0;
                            }
                        }
                        if (this.loop)
                        {
                            if (targetId > this.btns.length - 1)
                            {
                                targetId = 0;
                            }
                        }
                        else
                        {
                            if (targetId > this.btns.length - this.spacesInView)
                            {
                                targetId = this.btns.length - this.spacesInView;
                            }
                        }
                        break;
                    }
                }
            }
            this.next = ((UnityEngine.GameObject)(this.btns[targetId]));
        }
        // A flick to a different item glides at full speed; otherwise the multiplier is next's
        // distance from startX over half a spacing, times 0.75, kept within [0.5, 0.75]; e.g.
        // spacing 768 with distance 384 gives 0.75, and distance 100 gives 0.195, raised to 0.5.
        if (!(this.touchTime > 0.25f) && this.current != this.next)
        {
            this.speedMultiplier = 1;
        }
        else
        {
            float tempDist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(this.next.transform.localPosition.x, 0), new UnityEngine.Vector2(this.startX, 0));
            this.speedMultiplier = tempDist / (this.spacing * 0.5f) * 0.75f;
            if (!(this.speedMultiplier <= 0.75f))
            {
                this.speedMultiplier = 0.75f;
            }
            if (!(this.speedMultiplier >= 0.5f))
            {
                this.speedMultiplier = 0.5f;
            }
        }
    }
    /// <summary>
    /// Each child of the object named "Markers" is a page marker matched to an item by name: its
    /// "On" grandchild is shown only when the marker's name equals current's name, and its "Off"
    /// grandchild otherwise. Without a Markers object nothing happens.
    /// </summary>
    private void Page()
    {
        UnityEngine.GameObject markerFolder = UnityEngine.GameObject.Find("Markers");
        if (!markerFolder)
        {
            return;
        }
        object childObj;
        UnityEngine.Transform child = null;
        object grandChildObj;
        UnityEngine.Transform grandChild = null;
        System.Collections.IEnumerator children = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(markerFolder.transform);
        while (children.MoveNext())
        {
            childObj = children.Current;
            child = ((UnityEngine.Transform)(childObj));
            UnityScript.Lang.UnityRuntimeServices.Update(children, childObj);
            System.Collections.IEnumerator grandChildren = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(child);
            while (grandChildren.MoveNext())
            {
                grandChildObj = grandChildren.Current;
                grandChild = ((UnityEngine.Transform)(grandChildObj));
                UnityScript.Lang.UnityRuntimeServices.Update(grandChildren, grandChildObj);
                if ((grandChild.gameObject.name == "Off"))
                {
                    grandChild.renderer.enabled = (child.gameObject.name != this.current.name);
                }
                if ((grandChild.gameObject.name == "On"))
                {
                    grandChild.renderer.enabled = (child.gameObject.name == this.current.name);
                }
            }
        }
    }
    public new virtual void ScrollBtnsInDirection(string dirStr)
    {
        float tempDist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(this.current.transform.localPosition.x, 0), new UnityEngine.Vector2(this.startX, 0));
        // Requests are ignored while current is one spacing or more from startX: with loop in
        // every such case, without loop only up to 1.5 spacings away.
        if (tempDist >= this.spacing)
        { 
            if (this.loop)
            {
                return;
            }
            if (tempDist <= this.spacing * 1.5f)
            {
                return;
            }
        }
        int dir = UnityScript.Lang.UnityBuiltins.parseInt(dirStr);
        int id = 0;
        {
            // If current is not found, the step counts from index 0.
            for (int i = 0; i < this.btns.length; i++)
            {
                if (((UnityEngine.GameObject)(this.btns[i])) == this.current)
                {
                    id = i;
                    break;
                }
            }
        }
        id += dir;
        // Without loop, stepping past either end does nothing; with loop the index wraps to the
        // other end.
        if (id < 0)
        {
            if (!this.loop)
            {
                return;
            }
            id = this.btns.length - 1;
        }
        if (this.loop)
        {
            if (id > this.btns.length - 1)
            {
                id = 0;
            }
        }
        else
        {
            if (id > this.btns.length - this.spacesInView)
            {
                return;
            }
        }
        this.next = ((UnityEngine.GameObject)(this.btns[id]));
        UnityEngine.Vector3 tempPos;
        // When wrapping leaves the target on the wrong side of current, it is moved one spacing
        // beyond current in the step's direction, and btns is rotated to match the layout: a back
        // step brings the last item to the front, a forward step sends the first item to the end.
        if (dir == -1)
        {
            if (!(this.next.transform.localPosition.x <= this.current.transform.localPosition.x))
            {
                tempPos = next.transform.localPosition;
                tempPos.x = this.current.transform.localPosition.x - this.spacing;
                next.transform.localPosition = tempPos;
                this.btns.pop();
                this.btns.reverse();
                this.btns.push(this.next);
                this.btns.reverse();
            }
        }
        if (dir == 1)
        {
            if (!(this.next.transform.localPosition.x >= this.current.transform.localPosition.x))
            {
                tempPos = next.transform.localPosition;
                tempPos.x = this.current.transform.localPosition.x + this.spacing;
                next.transform.localPosition = tempPos;
                this.btns.reverse();
                this.btns.pop();
                this.btns.reverse();
                this.btns.push(this.next);
            }
        }
        // Full speed; current is left to Scroll, which adopts next on its next frame.
        this.speedMultiplier = 1;
    }
    /// <summary>
    /// The value is a 1-based page number that indexes btns in its current order, e.g. "2" selects
    /// btns[1]; nothing happens when that item is already current.
    /// </summary>
    public new virtual void SetPage(string value)
    {
        int id = UnityScript.Lang.UnityBuiltins.parseInt(value) - 1;
        int curId = 0;
        {
            // If current is not found, curId ends at btns.length.
            for (; curId < this.btns.length; curId++)
            {
                if (((UnityEngine.GameObject)(this.btns[curId])) == this.current)
                {
                    break;
                }
            }
        }
        if (id == curId)
        {
            return;
        }
        this.next = ((UnityEngine.GameObject)(this.btns[id]));
        float tempDist = UnityEngine.Vector2.Distance(new UnityEngine.Vector2(this.next.transform.localPosition.x, 0), new UnityEngine.Vector2(this.startX, 0));
        // The multiplier is distance over half a spacing: over 1 it is capped at 1, otherwise it
        // is scaled by 0.75 and kept within [0.5, 0.75]; e.g. spacing 768 and distance 300 give
        // 0.78, then 0.586.
        this.speedMultiplier = tempDist / (this.spacing * 0.5f);
        if (!(this.speedMultiplier <= 1))
        {
            this.speedMultiplier = 1;
        }
        else
        {
            this.speedMultiplier *= 0.75f;
            if (!(this.speedMultiplier <= 0.75f))
            {
                this.speedMultiplier = 0.75f;
            }
            if (!(this.speedMultiplier >= 0.5f))
            {
                this.speedMultiplier = 0.5f;
            }
        }
    }
    public new virtual bool GetScroll()
    {
        return this.scroll;
    }
    public new virtual bool GetScrolled()
    {
        return this.scrolled;
    }
    /// <summary>
    /// Returns -1 when current is first in btns, 1 when it is last and 0 otherwise; with a single
    /// item the result is -1, because the first check wins.
    /// </summary>
    public new virtual int GetEdge()
    {
        return (this.current == ((UnityEngine.GameObject)(this.btns[0])))?-1:(this.current == ((UnityEngine.GameObject)(this.btns[this.btns.length - 1])))?1:0;
    }
    public new virtual void Main()
    {
    }
    public ScrollPaneIncrementalHorizontal()
    {
        this.items = new UnityEngine.GameObject[0];
    }
}
