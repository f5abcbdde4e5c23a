/*
 * Once, on Awake, adapts the UI to the main camera's aspect ratio (width divided by height). It
 * sets the CanvasScaler match, pulls the top of the root UI rect down on tall screens, and raises
 * or lowers the plane camera.
 */
using UnityEngine.UI;
using UnityEngine;
 

public class CheckRatioCanvas : MonoBehaviour
{
    #region Fields
    public RectTransform       rootUI;
    public CanvasScaler        scaler;

    public Camera      cameraPlane;

    #endregion

    private void Awake()
    {
        CheckScalerOnEditor();
    }

    private void CheckScalerOnEditor()
    {
        Debug.Log("Scaler Canvas On Editor");

        //18:9
        if (Camera.main.aspect >= 0.5f && Camera.main.aspect < 0.5625f)
        {
            scaler.matchWidthOrHeight = 0;

            if (cameraPlane != null)
            {
                cameraPlane.transform.position = new Vector3(0, 4f, -10);
            }
        }
        //18.5:9 and taller
        else if(Camera.main.aspect < 0.5f)
        {
            scaler.matchWidthOrHeight = 0;

            if(rootUI != null)
            {
                // A top offset of -80 moves the UI's upper edge down by 80 units on the tallest
                // screens.
                rootUI.offsetMax = new Vector2(0, -80);
            }
            if (cameraPlane != null)
            {
                cameraPlane.transform.position = new Vector3(0, 4f, -10);
            }
        }
        //16:9
        else
        {
            // A match of 1 scales by height; 0, used above, scales by width.
            scaler.matchWidthOrHeight = 1;

            if (cameraPlane != null)
            {
                cameraPlane.transform.position = new Vector3(0, 3f, -10);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Forces a layout rebuild so the scaler changes from Awake are applied.
        Canvas.ForceUpdateCanvases();
    }
}
