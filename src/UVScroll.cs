using UnityEngine;

public class UVScroll : MonoBehaviour {

    // Variables
    /// <summary>
    ///  The speed at which the uv map scrolls on the x axis
    /// </summary>
    public float xScrollSpeed = -0.0025f;
    
    /// <summary>
    /// The speed at which the uv map scrolls on the y axis
    /// </summary>
    public float yScrollSpeed = -0.00025f;

    /// <summary>
    /// A bool indicating whether or not the primary texture should scroll
    /// </summary>
    public bool moveMain = true;

    /// <summary>
    /// A bool indicating whether or not the bump map should scroll
    /// </summary>
    public bool moveBump = true;

    private Camera renderCam;

    // Methods
    void Start()
    {
        GameObject renderCamObj = GameObject.Find("MetaMapCamera");
        if(renderCamObj)
        {
            renderCam = renderCamObj.GetComponent<Camera>();
        }
    }

    void Update()
    {
        // When MetaMapCamera was found and this shader runs on the hardware, depth texture
        // rendering stays switched on for that camera.
        if(renderCam && renderer.material.shader.isSupported)
        {
            renderCam.depthTextureMode |= DepthTextureMode.Depth;
        }

        // The offset comes from Time.time rather than being added up each frame, so the speed does
        // not depend on frame rate. Example: after 100 s the x offset is 100 × -0.0025 = -0.25.
        // Both maps use the same offset.
        float offset = Time.time;
        if(moveBump)
        {
            renderer.material.SetTextureOffset("_BumpMap", new Vector2(offset * xScrollSpeed, offset * yScrollSpeed));
        }

        if(moveMain)
        {
            renderer.material.SetTextureOffset("_MainTex", new Vector2(offset * xScrollSpeed, offset * yScrollSpeed));
        }
    }
}
