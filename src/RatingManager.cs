/*
 * Shows a rating prompt that closes on Escape or after opening the store page, and sets
 * UIResultLevel.setBoolBack whenever it closes.
 */
using UnityEngine;

public class RatingManager : MonoBehaviour
{
    private void Update() 
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            CloseRating();
        }
    }

    public void CloseRating()
    {
        gameObject.SetActive(false);
        UIResultLevel.setBoolBack = true;
    }

    public void OpenRating()
    {
        Application.OpenURL("market://details?id=com.example.shooter");
        CloseRating();
    }
}
