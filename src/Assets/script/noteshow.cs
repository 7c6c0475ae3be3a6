using UnityEngine;

public class noteshow : MonoBehaviour
{
    // Start is called before the first frame update
    public float lasttime;
    GameObject noteimg;
    float scale,starttime;
    float xl,yl;
    void Start()
    {
        starttime=Time.time;
        noteimg=this.transform.Find("note_tap").gameObject;
        xl=noteimg.transform.localScale.x;
        yl=noteimg.transform.localScale.y;
        // Starts at a tenth of its set size.
        noteimg.transform.localScale=new Vector3(xl*0.1f,yl*0.1f,1);
    }

    // Update is called once per frame
    void Update()
    {
        if(scale<1){
             // Grows linearly to full size over lasttime seconds; lasttime 0.5 reaches half size
             // after 0.25 s.
             scale=Mathf.Min(1,(Time.time-starttime)*(1/lasttime));
            noteimg.transform.localScale=new Vector3(scale*xl,scale*yl,1);
        }
    }
}
