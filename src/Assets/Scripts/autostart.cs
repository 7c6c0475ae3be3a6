/*
 * Counts calls to setauto and flips an autoplay flag on every fifth one. Each flip restarts the
 * audio cue and fades the light sprite in (autoplay on) or out (autoplay off) over lasttime
 * seconds. The flag is then copied into the songinfo object reached through switchinfo.data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class autostart : MonoBehaviour
{
    public GameObject aud;
    bool auto;
    public GameObject lighteffect;

    /// <summary>
    /// starttime starts far in the past, so Update applies no fade until the first toggle sets it
    /// to the current time.
    /// </summary>
    float starttime = -114514f, lasttime = 1f;
    private void Start()
    {
        aud.GetComponent<AudioSource>().Stop();
    }

    int counting;
    private void Update()
    {
        Color c = lighteffect.GetComponent<SpriteRenderer>().color;
        if (Time.time - starttime < lasttime)
        {
            float dt = (Time.time - starttime) / lasttime;
            if (auto)
            {
                lighteffect.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, dt);
            }
            else
            {
                lighteffect.GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, 1 - dt);
            }
        }
    }

    public void setauto()
    {
        // Calls below five only copy the unchanged flag; counting resets on a toggle, so the next
        // one needs five more calls.
        counting++;
        if (counting == 5)
        {
            auto = !auto;
            counting = 0;
            aud.GetComponent<AudioSource>().Stop();
            aud.GetComponent<AudioSource>().Play();
            starttime = Time.time;
        }
        GetComponent<switchinfo>().data.GetComponent<songinfo>().autoplay = auto;
    }
}
