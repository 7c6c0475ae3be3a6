/*
 * Waits destroytime seconds from Start, then, once only, hides the outlook object, enables
 * tap_effect with the same lasttime, optionally enables the AudioSource, and destroys the object
 * lasttime seconds later.
 */
using UnityEngine;

public class destroy : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject outlook;
    public GameObject effect;
    public bool sound;
    public float lasttime;
    public float destroytime;
    float begintime;
    bool isdestroy;
    void Start()
    {
        begintime=Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if(Time.time-begintime>=destroytime&&isdestroy==false){
            Destroy(this.gameObject,lasttime);
            outlook.SetActive(false);
            GetComponent<tap_effect>().enabled=true;
            GetComponent<tap_effect>().lasttime=lasttime;
            if(sound==true){
                GetComponent<AudioSource>().enabled=true;
            }
            // This flag stops the block from running again on later frames.
            isdestroy=true;
        }
    }
}
