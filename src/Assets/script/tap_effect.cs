/*
 * On start, shows the effect held by this object's destroy component and fades it out.
 */
using UnityEngine;

public class tap_effect : MonoBehaviour
{
    //显示击中特效，并在lasttime内淡出
    public float lasttime;
    GameObject effect;
    float begintime;
    void Start()
    {
        begintime=Time.time;
        effect=GetComponent<destroy>().effect;
        effect.SetActive(true);
    }

    void Update()
    {
        Color c=effect.GetComponent<SpriteRenderer>().color;
        // Alpha drops linearly from 1 to 0. With lasttime 0.5, it is 0.5 after 0.25 s.
        float a=Mathf.Max(0,1-(Time.time-begintime)/lasttime);
        effect.GetComponent<SpriteRenderer>().color=new Color(c.r,c.g,c.b,a);
    }
}
