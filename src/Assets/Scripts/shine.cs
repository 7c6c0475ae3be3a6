/*
 * Makes a title text pulse, and on any key it enables the mask's switchscene to fade out and
 * change scene. It also removes a leftover object named data and allows only landscape rotation.
 */
using UnityEngine;
using UnityEngine.UI;

public class shine : MonoBehaviour
{
    public GameObject text, mask;
    float deltime = 4, mina = 0.2f, begintime;
    Color maincolor;
    void Start()
    {
        GameObject data = GameObject.Find("data");
        if (data != null)
        {
            Destroy(data);
        }
        this.begintime = Time.time;
        this.maincolor = this.text.GetComponent<Text>().color;
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
    }

    void Update()
    {
        if (Time.time - this.begintime >= this.deltime)
        {
            // Moves the cycle start forward by whole periods so the pulse repeats every 4 s.
            this.begintime = this.begintime + this.deltime;
        }
        // Alpha follows a parabola over each 4 s cycle, reaching 1 at the cycle's start and end
        // and 0.2 at 2 s.
        float alpha = (Mathf.Pow(Time.time - this.begintime - this.deltime / 2, 2) / Mathf.Pow(this.deltime / 2, 2)) * (1 - this.mina) + this.mina;
        this.text.GetComponent<Text>().color = new Color(maincolor.r, maincolor.g, maincolor.b, alpha);
        if (Input.anyKeyDown)
        {
            this.mask.GetComponent<switchscene>().enabled = true;
        }
    }
}
