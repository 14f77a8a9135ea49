/*
 * Animates a sprite sheet by moving the texture offset and scale on a target object's material.
 * Init sets the sheet's row count and the object to draw on. AddAnimation registers named clips.
 * PlayAnimation picks a clip, sets the texture scale from the clip's columns and the sheet's rows,
 * and draws the first frame. Animate then steps one frame at a time, either by itself from Update
 * when autoAnimate is set or when called by the owner. Clips that do not loop hold their last
 * frame and send OnAnimationComplete to the GameObject once.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
class Animation2D {
    public string name;
    public int row;
    public int column;
    public int frames;
    public float fps;
    /// <summary>
    /// This sets both the horizontal texture scale and the column at which Animate wraps to the
    /// next row.
    /// </summary>
    public int columnsInRow;
    public bool loop;
}
[Serializable]
public class Sprite : MonoBehaviour {
    private int width;
    private int height;
    private int columns;
    private int rows;
    private GameObject sprite;
    private Vector2 size;
    private int row;
    private int column;
    private int frame;
    private float time;
    private float speed;
    private bool autoAnimate;
    private Animation2D[] animations;
    private Animation2D currentAnimation;
    private bool sentMessage;
    public Sprite() {
        // Frames count from 1 within a clip, and a speed of 1 runs clips at their own fps.
        frame = 1;
        speed = 1;
        this.animations = new Animation2D[0];
    }
    public void Awake() {
    }
    //-----------------------------------------------------------------------------------------------
    public void Init(int w, int h, int r, GameObject s) {
        // Call this before PlayAnimation, which divides by rows and writes to the sprite's
        // material.
        width = w;
        height = h;
        rows = r;
        this.sprite = s;
    }
    //-----------------------------------------------------------------------------------------------
    public void Update() {
        if(!autoAnimate)
            return;
        Animate();
    }
    //-----------------------------------------------------------------------------------------------
    public void Animate() {
        // if no animation
        if(currentAnimation == null)
            return;
        time += Time.deltaTime * speed;
        // This holds seconds per frame: fps 10 gives 0.1. At most one frame advances per call, and
        // subtracting carries the leftover time into the next frame.
        float animationFPS = 1 / currentAnimation.fps;
        // if total time to show sprite has passed
        if(time < animationFPS)
            return;
        time -= animationFPS;
        // get next frame
        frame++;
        column++;
        if(frame > currentAnimation.frames) {
            // if looping, return to initial frame
            if(currentAnimation.loop) {
                // A looping clip goes back to its first cell, which may be on an earlier row than
                // the current one.
                frame = 1;
                row = currentAnimation.row;
                column = currentAnimation.column;
            }
            else {
                // A non-looping clip undoes the step and stays on its last cell; sentMessage keeps
                // the message to one until PlayAnimation resets it.
                frame--;
                column--;
                if(!sentMessage) {
                    sentMessage = true;
                    // OnAnimationComplete
                    gameObject.SendMessage("OnAnimationComplete", currentAnimation.name, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        // new frame
        if(column >= columns) {
            // The wrap uses the clip's columns: with 4 columns, column 3 steps to 4 and becomes
            // column 0 of the next row.
            row = (row + 1);
            column = 0;
        }
        Render();
    }
    //-----------------------------------------------------------------------------------------------
    public void Render() {
        // Row 0 is the top strip of the texture. With 4 columns and 2 rows the size is (0.25,
        // 0.5); row 1, column 2 gives offset (0.5, 0), and row 0 gives y 0.5.
        Vector2 offset = new Vector2(column * size.x, 1 - size.y - row * size.y);
        sprite.renderer.material.mainTextureOffset = offset;
    }
    //-----------------------------------------------------------------------------------------------
    public void AddAnimation(string n, int c, int r, int f, int fps, int cnr, bool l) {
        // The array is rebuilt with one more entry on each call, and the integer fps is stored as
        // a float.
        var _animations = new UnityScript.Lang.Array(animations);
        var animation = new Animation2D();
        animation.name = n;
        animation.column = c;
        animation.row = r;
        animation.frames = f;
        animation.fps = fps;
        animation.columnsInRow = cnr;
        animation.loop = l;
        _animations.Push(animation);
        animations = (Animation2D[])_animations.ToBuiltin(typeof(Animation2D));
    }
    //-----------------------------------------------------------------------------------------------
    public void PlayAnimation(string n, bool auto) {
        Animation2D animation = null;
        // if an animation is playing
        if(currentAnimation != null) {
            // if same animation
            if(currentAnimation.name == n) {
                // if current animation doesnt't loop
                if(!currentAnimation.loop) {
                    // if animation wasn't complete
                    if(!sentMessage) {
                        // do not restart it and continue the current 1
                        return;
                    }
                }
                // if current animation loops
                else {
                    // do not play the same animation
                    if(currentAnimation.name == n)
                        return;
                }
            }
        }
        // search for animation index
        for(var i = 0; i < animations.Length; i++) {
            animation = animations[i];
            if(animation.name == n) {
                currentAnimation = animation;
                break;
            }
        }
        // Starting a clip resets position, timer, frame, completion flag and speed to 1. A repeat
        // call for the same looping clip, or an unfinished non-looping clip, returns earlier
        // without any reset.
        row = animation.row;
        column = animation.column;
        time = 0;
        frame = 1;
        sentMessage = false;
        SetSpeed(1);
        columns = animation.columnsInRow;
        size = new Vector2(1f / columns, 1f / rows);
        sprite.renderer.material.mainTextureScale = size;
        Render();
        this.autoAnimate = auto;
    }
    //-----------------------------------------------------------------------------------------------
    public string GetCurrentAnimationName() {
        // Returns "none" until a clip has been played.
        return
            this.currentAnimation == null ?
                "none"
            :
                this.currentAnimation.name;
    }
    //-----------------------------------------------------------------------------------------------
    public void SetSpeed(float value) {
        this.speed = value;
    }
}
