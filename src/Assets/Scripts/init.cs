/*
 * Asks for 120 frames per second and lets the screen rotate only between the two landscape
 * orientations.
 */
using UnityEngine;

public class init : MonoBehaviour
{
    void Start()
    {
        Application.targetFrameRate = 120;
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    void Update()
    {

    }
}
