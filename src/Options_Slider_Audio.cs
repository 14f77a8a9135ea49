/*
 * Turns a touch-dragged handle into a volume slider. Awake fixes a horizontal range around the
 * handle's starting local x. While the handle is selected, each unpaused frame drags it with the
 * touch, clamps it, converts its position to a 0–1 fraction and passes that to Render. Render both
 * places the handle and sets the volume of the channel named after the parent object, so outside
 * code can also call it to show a stored level. Selection starts on touch down and ends when the
 * single-touch input reports no touch.
 */
using UnityEngine;

using System; // needed for [Serializable] attributes

using System.Collections; // needed to use IEnumerator

using System.Collections.Generic; // needed to use List

using System.IO; // needed to manipulate streams of data

using System.Text.RegularExpressions; // needed to use Regex class

using System.Linq; // needed to use Contains, Count, etc. with object[]

[Serializable]
public class Options_Slider_Audio : MonoBehaviour {
    private Options scene;
    private Vector3 touchPosition;
    private Vector3 startDistanceFromTouch;
    private Camera cam;
    private bool selected;
    private float max;
    private float min;
    private float distance;

    public virtual void Awake() {
        scene = (Options)GameObject.FindWithTag("Scene").GetComponent(typeof(Options));
        cam = Camera.main;
        // The range is 216 units on each side of the start, so distance is 432; a handle at min +
        // 108 reads as 0.25.
        var boundX = 216;
        max = transform.localPosition.x + boundX;
        min = transform.localPosition.x - boundX;
        distance = Mathf.Abs(max - min);
    }

    public virtual void Update() {
        if (Time.timeScale == 0) return;
        OnDragStay();
    }

    public virtual void OnTouchDown() {
        OnDragStart();
    }

    private void OnDragStart() {
        selected = true;
        GetComponent<Renderer>().material.color = new Color(230f/255f, 25f/255f, 57f/255f, 1);
        Drag(true);
    }

    private void OnDragStay() {
        if (!selected) return;
        if (!SingleTouch.Instance().GetTouching()) OnDragStop();
        else {
            Drag(false);
            Bound();
            var percentage = (transform.localPosition.x - min) / distance;
            Render(percentage);
        }
    }

    private void OnDragStop() {
        selected = false;
        GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
    }

    private void Drag(bool calibrate) {
        var plane = new Plane(Vector3.forward, transform.position);
        var ray = cam.ScreenPointToRay(SingleTouch.Instance().GetPosition());
        float hitDistance = 0;
        if (!plane.Raycast(ray, out hitDistance)) return;
        var touchPosition = ray.GetPoint(hitDistance);
        // Only the first drag records the handle-to-touch offset, so the handle keeps its grip
        // point instead of jumping its centre under the finger.
        if (calibrate) startDistanceFromTouch = transform.position - touchPosition;
        var position = transform.position;
        position.x = (touchPosition + startDistanceFromTouch).x;
        transform.position = position;
    }

    private void Bound() {
        var bind = false;
        Vector3 position;
        if (transform.localPosition.x < min) {
            position = transform.localPosition;
            position.x = min;
            transform.localPosition = position;
            bind = true;
        }
        if (transform.localPosition.x > max) {
            position = transform.localPosition;
            position.x = max;
            transform.localPosition = position;
            bind = true;
        }
        position = transform.localPosition;
        position.y = 0;
        transform.localPosition = position;
        // After clamping, the offset is recalibrated from the current touch, so dragging back
        // inward moves the handle at once rather than only after the finger passes back over the
        // edge.
        if (bind) Drag(bind);
    }

    public virtual void Render(float value) {
        if (value > 1) value = 1;
        if (value < 0) value = 0;
        var position = transform.localPosition;
        position.x = min + (value * distance);
        transform.localPosition = position;
        Sound.Instance().SetVolume(transform.parent.gameObject.name, value);
    }
}
