/*
 * Scrolls an Image's texture each frame by adding tX and tY, scaled by frame time, to a running
 * offset written to the material's _MainTex offset; with tX = 0.5 the offset grows by 1 every two
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollImageUI : MonoBehaviour
{
    private static readonly int mainTexId = Shader.PropertyToID("_MainTex");

    public Image imgScroll;
    public float tX, tY;
    private Vector2 offset;
    private float x;
    private float y;

    private void Awake()
    {
        if (imgScroll == null)
        {
            imgScroll = GetComponent<Image>();
        }
    }
    
    private void Update()
    {
        var deltaTime = Time.deltaTime;
        x += tX * deltaTime;
        y += tY * deltaTime;
        offset.x = x;
        offset.y = y;
        imgScroll.material.SetTextureOffset(mainTexId, offset);
    }

}
