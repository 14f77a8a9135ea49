/*
 * Shows rotating advertisement textures on a jumbotron plane, interrupting them with queued
 * milestone images and a powerup text mode. Update drives the ad timer, then the special
 * animation, every frame. The special flag, the specials queue and the powerup string are shared
 * by all of these paths: a non-empty powerup suspends ads and specials, and specials suspend ads.
 * Clearing the powerup with DisplayPowerup resumes the next queued special, or else the current
 * ad.
 */
using System;
using UnityEngine;
using Boo.Lang;
[Serializable]
public class Jumbotron : MonoBehaviour
{
	public AudioSource sfxMilestone;

    public Texture2D specialYards1000;
    public Texture2D specialAchievement;
    public Texture2D specialPersonalBest;
	public Texture2D specialSweepstakesEntry;

    public Texture2D black;
    private GameObject jumbotron;
    private GameObject plane;
    private GameObject spritesheet;

    private TextMesh txtJumbotron;

    private float adTime;
    private int adIndex;
    private bool special;
    private UnityScript.Lang.Array specials  = new UnityScript.Lang.Array();
    private int specialFrameIndex;
    private float specialTime;
    private int specialCycles;

    public String powerup = String.Empty;

    public virtual void Awake()
    {
        // Negated so that a positive cropped amount gives a value at or below zero and takes the
        // first branch.
        float pixelsToMove = -SingleTouch.Instance().GetCroppedPixels2();

        jumbotron = transform.Find("Obj").gameObject;

        if(pixelsToMove <= 0f)
        {
            jumbotron.transform.localScale = new Vector3(1, 1, 1);

            // Example: 20 cropped pixels gives pixelsToMove of -20, so y = 455 - 20 + 12 = 447.
            var y = 455f + pixelsToMove + 12f;

            Vector3 vec = jumbotron.transform.localPosition;

            vec.y = y;

            jumbotron.transform.localPosition = vec;
        }
        else
        {
            // Example: -40 cropped pixels gives pixelsToMove of 40, moving the object up by 10
            // from where it already is.
            var y = jumbotron.transform.localPosition.y + (pixelsToMove * 0.25f);

            var vec = jumbotron.transform.localPosition;

            vec.y = y;

            jumbotron.transform.localPosition = vec;
        }

        plane = jumbotron.transform.Find("Plane").gameObject;
        spritesheet = jumbotron.transform.Find("Spritesheet").gameObject;

        txtJumbotron = (TextMesh)jumbotron.transform.Find("TxtJumbotron").gameObject.GetComponent(typeof(TextMesh));
    }
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
        AnimateAds();
        AnimateSpecial();
    }
    private void AnimateAds()
    {
        // The timer stays at zero while something else owns the plane, so the next ad change comes
        // a full 2 seconds after it frees up.
        if (special || powerup.Length != 0)
        {
            adTime = 0f;
        }
        else
        {
            adTime += Time.deltaTime;

            if (adTime >= 2f)
            {
                adTime = 0f;
                adIndex += 1;
                // Wraps to the first ad after the last one.
                if (adIndex >= Advertisements.Instance().jumbotron.Length)
                    adIndex = 0;
                DisplayAd();
            }
        }
    }
    private void DisplayAd()
    {
        Texture2D ad = Advertisements.Instance().jumbotron[adIndex];
        // A missing texture hides the plane instead of showing a blank material.
        if (ad)
        {
            plane.renderer.material.mainTexture = ad;
            plane.renderer.enabled = true;
        }
        else
        {
            plane.renderer.material.mainTexture = null;
            plane.renderer.enabled = false;
        }
    }
    public virtual void DisplaySpecial(String type)
    {
        switch(type)
        {
            case "yards1000":
                specials.Push(specialYards1000);
                break;
            case "achievement":
                specials.Push(specialAchievement);
                break;
            case "personalBest":
                specials.Push(specialPersonalBest);
                break;
			case "sweepstakesEntry":
				specials.Push(specialSweepstakesEntry);
				break;
        }

        // Unknown types push nothing, so with an empty queue nothing starts.
        if (specials.length == 0)
            return;

        // During a powerup the image stays queued until DisplayPowerup is called with empty text.
        if (powerup.Length != 0)
            return;

        // If a special is already playing, the new one waits in the queue and AnimateSpecial
        // starts it when the current one ends.
        if (!special)
            OnSpecialStart();
    }
    private void OnSpecialStart()
    {
        plane.renderer.material.mainTexture = specials[0] as Texture2D;
        plane.renderer.enabled = true;
        spritesheet.renderer.enabled = true;

        // The shown image leaves the queue here, so a powerup that cancels it later drops it for
        // good.
        specials.Shift();

        specialFrameIndex = 0;
        specialTime = 0f;
        specialCycles = 0;
        special = true;

        sfxMilestone.Play();
    }
    private void AnimateSpecial()
    {
        if (!special)
            return;

        if (powerup.Length != 0)
        {
            // A powerup cancels the running special at the next frame without restoring its image.
            special = false;
            spritesheet.renderer.enabled = false;
            return;
        }

        // Frame 0, 1 and 2 give offsets 0, 0.333 and 0.667 across a three-frame sheet.
        var textureOffset = specialFrameIndex/3f;
        var vec = spritesheet.renderer.material.mainTextureOffset;
        vec.x = textureOffset;
        spritesheet.renderer.material.mainTextureOffset = vec;

        specialTime += Time.deltaTime;

        if (specialTime >= 0.15f)
        {
            specialTime = 0f;
            specialFrameIndex += 1;

            if (specialFrameIndex < 3)
                return;

            specialFrameIndex = 0;

            specialCycles += 1;

            // Three frames of 0.15 s over four cycles makes each special last about 1.8 seconds.
            if (specialCycles < 4)
                return;

            specialCycles = 0;

            special = false;
            spritesheet.renderer.enabled = false;

            if (specials.length != 0)
                OnSpecialStart();
            else
                DisplayAd();
        }
    }
    public virtual void DisplayPowerup(String text)
    {
        powerup = text;

        // Empty text ends powerup mode.
        if (powerup.Length == 0)
        {
            txtJumbotron.renderer.enabled = false;

            if (specials.length != 0)
                OnSpecialStart();
            else
                DisplayAd();
        }
        else
        {
            // A black backdrop behind the text covers whatever ad or special was showing.
            plane.renderer.material.mainTexture = black;
            plane.renderer.enabled = true;
            txtJumbotron.renderer.enabled = true;
        }
    }
    public virtual void DisplayPowerupValue(String text)
    {
        // The powerup label goes on the first line and the value on the second.
        txtJumbotron.text = powerup + "\n" + text;
    }
    public virtual void Main()
    {
    }
}
