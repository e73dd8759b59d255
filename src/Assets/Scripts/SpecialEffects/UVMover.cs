/*
 * Scrolls this object's main texture offset each frame at xSpeed and ySpeed UV units per second,
 * scaled by frame time.
 */
using UnityEngine;

public class UVMover : MonoBehaviour
{
    [SerializeField]
    private float xSpeed;
    [SerializeField]
    private float ySpeed;
    private Renderer ren;

    void Start()
    {
        ren = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Scrolling pauses only while a GroundManager instance exists with Run false; with no
        // instance the texture always scrolls.
        if (GroundManager.Instance != null && !GroundManager.Instance.Run)
            return;
        var xOffset = ren.material.mainTextureOffset.x;
        var yOffset = ren.material.mainTextureOffset.y;

        if (xSpeed != 0)
        {
            xOffset += Time.deltaTime * xSpeed;
        }

        if (ySpeed != 0)
        {
            yOffset += Time.deltaTime * ySpeed;
        }

        ren.material.mainTextureOffset = new Vector2(xOffset, yOffset);
    }
}
