/*
 * Fades this sprite from opaque to transparent over one second after start, then disables itself
 * so Update stops running.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class startscene : MonoBehaviour
{
    float lasttime = 1;
    float begintime;
    Color tempcolor;
    void Start()
    {
        this.tempcolor = this.GetComponent<SpriteRenderer>().color;
        this.begintime = Time.time;
    }

    void Update()
    {
        if (Time.time - this.begintime < this.lasttime)
        {
            // e.g. at 0.25 s the alpha is 0.75.
            float alpha = (1 - (Time.time - this.begintime) / this.lasttime);
            this.GetComponent<SpriteRenderer>().color = new Color(this.tempcolor.r, this.tempcolor.g, this.tempcolor.b, alpha);
        }
        else
        {
            this.GetComponent<startscene>().enabled = false;
        }
    }
}
