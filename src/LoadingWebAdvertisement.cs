/*
 * Shows a loading screen that slides its Content in, waits, may show a downloaded advertisement
 * image and then loads the Gameplay scene. Awake places Content at y 1364, keeps the Ad child and
 * puts one of fourteen hint textures on Hint, since Random.Range with integers excludes its
 * maximum and yields 1..14. AnimateEnter moves Content to 0 and starts LoadAd when it arrives.
 * Update runs a countdown only after entry and only while no scene name is chosen. LoadAd fills
 * texture in the background and Update reads it, so the two share that field and loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class LoadingWebAdvertisement : MonoBehaviour {
    private GameObject content;
    private string selected;
    private bool entered;
    private bool exited;
    private float timer;
    private GameObject ad;
    private Texture2D texture;
    private bool loaded;
    public LoadingWebAdvertisement() {
        this.selected = string.Empty;
        // Three seconds of waiting after entry; Update may raise it back to 3 once, when the ad
        // appears.
        this.timer = 3;
    }
    //-----------------------------------------------------------------------------------------------
    public void Awake() {
        Startup.Init();
        content = transform.Find("Content").gameObject;
        // set to bottom
        float y = 1364;
        Vector3 vector = content.transform.localPosition;
        vector.y = y;
        content.transform.localPosition = vector;
        ad = content.transform.Find("Ad").gameObject;
        // select hint
        content.transform.Find("Hint").gameObject.renderer.material.mainTexture = (Texture2D)Resources.Load("Loading/load_hint" + (Random.Range(0, 14) + 1), typeof(Texture2D));
    }
    //-----------------------------------------------------------------------------------------------
    public void Start() {}
    //-----------------------------------------------------------------------------------------------
    public void Update() {
        AnimateEnter();
        AnimateExit();
        if(!this.entered)
            return;
        if(this.selected.Length > 0)
            return;
        // count down the loading time
        this.timer -= Time.deltaTime;
        // in the last second, show the ad once it is loaded
        if(this.timer <= 1 && texture != null && !loaded) {
            // An ad that is ready by the last second is shown, and the timer restarts at 3 so it
            // stays up for three more seconds; loaded limits this to one time. A texture that is
            // ready early gives 2 + 3 = 5 seconds in all; with no texture the wait stays at 3
            // seconds.
            ad.renderer.material.mainTexture = texture;
            timer = 3;
            loaded = true;
        }
        if(this.timer > 0)
            return;
        // Setting selected stops both the countdown and AnimateEnter, and OnExit loads Gameplay
        // from this frame.
        this.selected = "Gameplay";
        OnExit();
    }
    //-----------------------------------------------------------------------------------------------
    public void AnimateEnter() {
        if(this.entered)
            return;
        if(this.selected.Length > 0)
            return;
        var target = 0f;
        var speed = Mathf.Abs(content.transform.localPosition.y - target);
        speed *= 15;
        if(speed > 2500)
            speed = 2500f;
        if(speed < 100)
            speed = 100f;
        var y = content.transform.localPosition.y - speed * Time.deltaTime;
        if(y <= target) {
            y = target;
            this.entered = true;
            
            // The download starts only when entry completes; because entered then stays true, it
            // starts once per screen.
            StartCoroutine(LoadAd());
        }
        var vector = content.transform.localPosition;
        vector.y = y;
        content.transform.localPosition = vector;
    }
    //-----------------------------------------------------------------------------------------------
    public void AnimateExit() {
        if(this.exited)
            return;
        if(this.selected.Length == 0)
            return;
        var target = -1364;
        // Exit speed is 0 at y 0 and is raised to the 100 floor, then climbs to the 2500 cap by
        // about y -167.
        var speed = Mathf.Abs(target) - Mathf.Abs(content.transform.localPosition.y - target);
        speed *= 15;
        if(speed > 2500)
            speed = 2500f;
        if(speed < 100)
            speed = 100f;
        var y = content.transform.localPosition.y - speed * Time.deltaTime;
        if(y <= target) {
            y = target;
            this.exited = true;
        }
        var vector = content.transform.localPosition;
        vector.y = y;
        content.transform.localPosition = vector;
        if(this.exited){
            OnExit();
        }
    }
    //-----------------------------------------------------------------------------------------------
    public void OnClick(string target) {
        // Any click is taken, with no entry check; the button name becomes the scene name and
        // every child collider is turned off.
        this.selected = target;
        var _colliders = gameObject.GetComponentsInChildren(typeof(Collider));
        for(var i = 0; i < _colliders.Length; i++) {
            ((Collider)_colliders[i]).enabled = false;
        }
        Sound.Instance().sfxClickButton.Play();
    }
    //-----------------------------------------------------------------------------------------------
    public void OnExit() {
        // Selected goes straight to LoadScene as a scene name, with no mapping.
        Scenes.Instance().LoadScene(this.selected);
    }
    //-----------------------------------------------------------------------------------------------
    private IEnumerator LoadAd() {
        // if no internet
        if(Application.internetReachability == NetworkReachability.NotReachable)
            yield break;
        // build the ad image url
        string url = Services.host + "ingameads/ad_web" + Advertisements.Instance().GetLoadingWebAdvertisementIndex() + ".png" + Services.GetNoCache();
        // Yielding the request waits for the download; with no network, an error or an invalid
        // image, texture stays null and Update shows no ad.
        WWW www = new WWW(url);
        yield return www;
        // The image is used only with no error and a valid texture; otherwise the texture stays
        // null and no ad is shown. Each read of www.texture makes a new texture, so it is read once.
        Texture2D downloaded = (www != null && string.IsNullOrEmpty(www.error)) ? www.texture : null;
        if(downloaded != null && Textures.IsTextureValid(downloaded)) {
            // A new RGB24 texture without mipmaps is filled from the raw bytes, and this copy is
            // the one Update puts on the ad.
            texture = new Texture2D(downloaded.width, downloaded.height, TextureFormat.RGB24, false);
            texture.LoadImage(www.bytes);
        }
        // The request's own texture is destroyed whether it was used or not, and the request is
        // disposed.
        if(downloaded != null)
            Destroy(downloaded);
        if(www != null) {
            www.Dispose();
            www = null;
        }
    }
}
