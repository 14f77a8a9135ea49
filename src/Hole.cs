using System;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Hole : MonoBehaviour
{

    /// <summary>
    /// In Awake this is replaced with an instance from ObjectPools, so the reference assigned here
    /// serves only as the template for that pool lookup.
    /// </summary>
    public AudioSource sfxAction;

    private bool loaded;
    private Animation[] animations;
    private Renderer[] renderers;
    /// <summary>
    /// Game objects of the kept renderers whose names contain "top" or equal "frame"; SetParameters
    /// retextures these.
    /// </summary>
    private GameObject[] ground;
    private BoxCollider boxCollider;

    public virtual void Awake()
    {
        // Awake gathers child renderers and animations, drops the "hole" objects, picks the ground
        // pieces and swaps the sound for a pooled one.
        Array arrayComponents = new object[0];
        arrayComponents = gameObject.GetComponentsInChildren(typeof(Renderer));
        renderers = ((Renderer[])arrayComponents.ToBuiltin(typeof(Renderer)));
        arrayComponents = gameObject.GetComponentsInChildren(typeof(Animation));
        animations = ((Animation[])arrayComponents.ToBuiltin(typeof(Animation)));
        boxCollider = ((BoxCollider)transform.Find("Collider").gameObject.GetComponent(typeof(BoxCollider)));
        int arrayIndex = 0;
        Renderer r = null;
        arrayComponents = new object[0];
        for (arrayIndex = 0; arrayIndex < renderers.Length; ++arrayIndex)
        {
            r = renderers[arrayIndex];
            // A "hole" object is deactivated and left out of the list, so SetChildrenActive never
            // turns its renderer back on.
            if (r.gameObject.name == "hole")
                r.gameObject.active = false;
            else
                arrayComponents.Push(r);
        }
        renderers = ((Renderer[])arrayComponents.ToBuiltin(typeof(Renderer)));
        arrayComponents = new object[0];
        for (arrayIndex = 0; arrayIndex < renderers.Length; ++arrayIndex)
        {
            r = renderers[arrayIndex];
            // This is a substring match, so any name containing "top" counts, not only one equal
            // to it.
            if (r.gameObject.name.Contains("top") || r.gameObject.name == "frame")
                arrayComponents.Push(r.gameObject);
        }
        ground = ((GameObject[])arrayComponents.ToBuiltin(typeof(GameObject)));
        {
            // The parent is read before sfxAction is reassigned, because after that line the
            // reference points at the pooled instance.
            GameObject containerObject = sfxAction.transform.parent.gameObject;
            sfxAction = ((AudioSource)ObjectPools.Instance().GetSingleObject(sfxAction.gameObject).GetComponent(typeof(AudioSource)));
            if (sfxAction.isPlaying)
                sfxAction.Stop();
            // Destroying the container also removes the AudioSource that was set on the component,
            // leaving only the pooled one in use.
            Destroy(containerObject);
        }
    }

    public virtual void OnEnable()
    {
        // The first OnEnable, which follows Awake, only sets the flag; each later enable restores
        // the children and holds every animation on frame 0.
        if (!loaded)
            loaded = true;
        else
        {
            SetChildrenActive(true);
            for (int arrayIndex = 0; arrayIndex < animations.Length; ++arrayIndex)
            {
                Animation anim = animations[arrayIndex];
                anim["Take 001"].time = 0;
                // With speed 0 the clip plays but stays still until Activate sets speed to 1.
                anim["Take 001"].speed = 0;
                anim.Play();
            }
        }
    }

    public virtual void OnDisable()
    {
        SetChildrenActive(false);
    }

    public virtual void OnTriggerEnter(Collider c)
    {
        // The concatenation yields "Zone1".
        if (c.gameObject.name == ("Zone" + 1))
            Activate();
    }

    public virtual void OnTriggerExit(Collider c)
    {
        // Disabling the component runs OnDisable, which hides the renderers and stops the
        // animations.
        if (c.gameObject.name == "Mask")
            enabled = false;
    }

    private void Activate()
    {
        for (int arrayIndex = 0; arrayIndex < animations.Length; ++arrayIndex)
        {
            Animation anim = animations[arrayIndex];
            anim["Take 001"].speed = 1;
        }
        sfxAction.Play();
    }

    public virtual void SetChildrenActive(bool active)
    {
        int arrayIndex = 0;
        for (arrayIndex = 0; arrayIndex < renderers.Length; ++arrayIndex)
        {
            Renderer renderer = renderers[arrayIndex];
            if (renderer)
                renderer.enabled = active;
        }
        for (arrayIndex = 0; arrayIndex < animations.Length; ++arrayIndex)
        {
            Animation anim = animations[arrayIndex];
            if (anim)
                anim.enabled = active;
        }
        // Collision detection follows visibility, so a hidden hole stops registering contacts
        // through its Rigidbody.
        if (rigidbody)
            rigidbody.detectCollisions = active;
    }

    /// <summary>
    /// Maps the hole's local x and z into texture coordinates over a 30-unit square centered on the
    /// origin. At local position (0, 0), the offset is ((15 - 0.9) / 30, (15 - 1.875) / 30) =
    /// (0.47, 0.4375), and the scale is (0.06, 0.125).
    /// </summary>
    public virtual void SetParameters(Material material, float column, float row)
    {
        Vector3 maskSize = new Vector3(1.8f, 0, 30f / 8);
        Vector2 textureOffset = new Vector2(transform.localPosition.x, transform.localPosition.z);
        textureOffset.x += 30f / 2;
        textureOffset.y += 30f / 2;
        textureOffset.x -= 0.5f * maskSize.x;
        textureOffset.y -= 0.5f * maskSize.z;
        Vector2 offset = (new Vector2(textureOffset.x / 30, textureOffset.y / 30));
        Vector2 scale = (new Vector2(maskSize.x / 30, maskSize.z / 30));
        int index = 0;
        GameObject go = null;
        for (; index < ground.Length; ++index)
        {
            go = ground[index];
            go.renderer.material.mainTexture = material.mainTexture;
            go.renderer.material.mainTextureScale = scale;
            go.renderer.material.mainTextureOffset = offset;
        }
    }

    public virtual BoxCollider GetBoxCollider()
    {
        return boxCollider;
    }
}
