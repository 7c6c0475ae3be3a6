/*
 * Pulses a sprite's alpha in a repeating cycle of deltime seconds, capped by maxalpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class breathlight : MonoBehaviour
{
    public float deltime = 3f;
    public float maxalpha;
    public float minalpha;
    float begintime;
    // Start is called before the first frame update
    void Start()
    {
        begintime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        Color c = GetComponent<SpriteRenderer>().color;
        if (Time.time - begintime >= deltime)
        {
            // Advancing by one period keeps the phase continuous.
            begintime += deltime;
        }
        // The value is 1 at the cycle ends and minalpha at mid-cycle; e.g. deltime 3, minalpha 0,
        // t 0.75 gives 0.25, which pow 0.3 lifts to about 0.66.
        float al = Mathf.Pow(Time.time - begintime - deltime / 2, 2) / Mathf.Pow(deltime / 2, 2) * (1f - minalpha) + minalpha;
        al = Mathf.Pow(al, 0.3f);
        GetComponent<SpriteRenderer>().color = new Color(c.r, c.g, c.b, al * maxalpha);
    }
}
