/*
 * Fits the main camera's field of view to the screen shape, copies it to the two terrain cameras,
 * and each frame slides the rig to follow the player. Start turns off the jumbotron parallax for
 * levels whose jumbotronMode is 2d.
 */
using System;
using UnityEngine;
[Serializable]
public class PlayerCamera : MonoBehaviour
{
    private Gameplay gameplay;
    private Scroller scroller;
    private Player player;
    private float sizeOffset = 1f;
    public bool parallax = true;
    private GameObject jumbotronCamera;
    public virtual void Awake()
    {
        gameplay = GameObject.FindWithTag("Scene").GetComponent(typeof(Gameplay)) as Gameplay;
        scroller = GameObject.Find("Scroller").GetComponent(typeof(Scroller)) as Scroller;
        // Combined, these steps scale tan(vertical FOV/2) by (2/3)/(width/height) when the
        // camera's aspect equals the screen's, holding the horizontal view at what a 2:3 screen
        // would show; on 16:9 the factor is 0.375, so 60° becomes about 24.4°.
        float heightRatio = 0.6666667f / ((float)Screen.width / (float)Screen.height);
        float conversionFactor = Camera.main.fieldOfView * Mathf.Deg2Rad;
        float heightFactor = 2f * Mathf.Atan(Mathf.Tan((conversionFactor * 0.5f)) * Camera.main.aspect * heightRatio);
        float newFieldOfView = Mathf.Rad2Deg * heightFactor;
        Camera.main.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(((newFieldOfView / 2f) * Mathf.Deg2Rad)) / Camera.main.aspect) * Mathf.Rad2Deg;
        (transform.Find("Terrain Camera").gameObject.GetComponent(typeof(Camera)) as Camera).fieldOfView = Camera.main.fieldOfView;
        (transform.Find("Terrain2 Camera").gameObject.GetComponent(typeof(Camera)) as Camera).fieldOfView = Camera.main.fieldOfView;
        jumbotronCamera = GameObject.Find("Jumbotron").transform.Find("Camera").gameObject;
    }
    public virtual void Start()
    {
        if (Levels.Instance().selected.jumbotronMode == "2d")
        {
            parallax = false;
            (jumbotronCamera.GetComponent(typeof(Camera)) as Camera).depth = 6;
        }
    }
    public virtual void LateUpdate()
    {
        // The player is fetched lazily and retried every frame until Gameplay returns one.
        if (! player)
        {
            player = gameplay.GetPlayer();
            if (! player)
            {
                return;
            }
        }
        float defaultSensitivity = 10f;
        float sensitivity = defaultSensitivity * sizeOffset;
        if (sensitivity < 0f)
        {
            sensitivity = 0f;
        }
        // Camera x follows player x at a 10/18 scale: a player at x = 9 puts the camera at x = 5.
        float ratio = player.transform.position.x / 18f;
        float offsetX = ratio * sensitivity;
        Vector3 cameraPosition = transform.position;
        cameraPosition.x = offsetX;
        transform.position = cameraPosition;
        Vector3 parentPosition = transform.parent.position;
        parentPosition.z = player.transform.position.z;
        transform.parent.position = parentPosition;
        player.RenderCameraSpecials();
        if (parallax)
        {
            // The jumbotron camera moves 27.5 times the rig's local x, e.g. a local x of 2 gives
            // 55.
            float offset = transform.localPosition.x * 27.5f;
            Vector3 jumbotronPosition = jumbotronCamera.transform.localPosition;
            jumbotronPosition.x = offset;
            jumbotronCamera.transform.localPosition = jumbotronPosition;
        }
    }
    public virtual string GetLandscapeOrientation()
    {
        return "landscape";
    }
}
