/*
 * Scrolls a material's main texture vertically. Update accumulates the offset and LateUpdate
 * writes it to the shared material, so every renderer using that material moves together. MaxSpeed
 * jumps the speed to 0.65, and DefaultSpeed eases it back after a delay.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class OffsetScroller : MonoBehaviour
{
    private float currentY;

    public float _scrollSpeed;

    public Renderer myRenderer;

    public float multipleX = 1;
    public float multipleY = 1;
    float ValScrollSpeed;

    Vector2 savedOffset;

    Vector2 offset;

    void Start()
    {
        ValScrollSpeed = _scrollSpeed;
        savedOffset = myRenderer.sharedMaterial.GetTextureOffset("_MainTex");
    }


    [Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Small)]
    void SetToPixelPerfect()
    {
        Texture texture = myRenderer.sharedMaterial.mainTexture;
        // With a 1920-pixel-high screen and an orthographic size of 5, this gives 192 pixels per
        // unit, so a 512-pixel texture scales to about 2.67 units before the multipliers.
        double pixelsPerUnit = Screen.height / 2d / Camera.main.orthographicSize;
        float x = (float)(texture.width / pixelsPerUnit) * multipleX;
        float y = (float)(texture.height / pixelsPerUnit) * multipleY;

        transform.localScale = new Vector3(x, y, 1);
    }

    public void MaxSpeed()
    {
        ValScrollSpeed = 0.65f;
    }
    public void DefaultSpeed()
    {
        DOTween.To(() => ValScrollSpeed, x =>
        {
            ValScrollSpeed = x;
        }, _scrollSpeed, 1.75f).SetDelay(0.5f);
    }
    void Update()
    {
        currentY += ValScrollSpeed * Time.deltaTime;
        // Wraps the value into [0, 1) so it never grows without bound.
        currentY = Mathf.Repeat(currentY, 1f);

        offset.x = savedOffset.x;
        offset.y = currentY;
    }

    private void LateUpdate()
    {
        myRenderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
    }
}
