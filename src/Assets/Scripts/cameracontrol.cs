/*
 * Stops an orthographic camera from showing fewer than DesignWidth world units across. At start
 * and on each frame, if the visible width is too narrow, it enlarges orthographicSize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class cameracontrol : MonoBehaviour
{
    public bool fitWidth = true;
    public const float DesignWidth = 6.4f;
    public const float DesignHeigt = 9.6f;
    // Start is called before the first frame update
    void Start()
    {
        if (fitWidth)
        {
            Camera c = GetComponent<Camera>();
            // Visible width is the full height times the aspect ratio; e.g. size 4.8 on a
            // 1080x2400 screen gives 9.6*1080/2400 = 4.32, under 6.4.
            float gameWidth = c.orthographicSize * 2f / Screen.height * Screen.width;
            Debug.Log(gameWidth);
            if (gameWidth < DesignWidth)
            {
                float rate = DesignWidth / Screen.width * Screen.height;
                // rate is the full height whose width is exactly DesignWidth; the last factor
                // scales the result by the current size relative to 4.8.
                c.orthographicSize = rate * 0.5f * (c.orthographicSize / 4.8f);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (fitWidth)
        {
            Camera c = GetComponent<Camera>();
            float gameWidth = c.orthographicSize * 2f / Screen.height * Screen.width;
            if(gameWidth < DesignWidth)
            {
                float rate = DesignWidth / Screen.width * Screen.height;
                c.orthographicSize = rate * 0.5f * (c.orthographicSize / 4.8f) ;
            }
        }
    }
}
