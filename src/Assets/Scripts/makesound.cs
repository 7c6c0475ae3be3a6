/*
 * Turns this object's AudioSource on when it wakes or starts, then turns it off once lasttime
 * seconds have passed.
 */
using UnityEngine;

public class makesound : MonoBehaviour
{
    public float lasttime;
    float begintime;
    void Start()
    {
        begintime = Time.time;
        GetComponent<AudioSource>().enabled = true;
    }

    void Update() 
    {
        if(Time.time - begintime > lasttime)
        {
            GetComponent<AudioSource>().enabled = false;
        }
    }

    void Awake()
    {
        begintime = Time.time;
        GetComponent<AudioSource>().enabled = true;
        
    }
}
