using UnityEngine;

public class putnote : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject arrange;
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //需要等待设置好音符判定值才能放置到轨迹表
        if(arrange.GetComponent<note_arrange>().writelock==false){
            arrange.GetComponent<note_arrange>().writelock=true;
            arrange.GetComponent<note_arrange>().previous_note[arrange.GetComponent<note_arrange>().note_num++]=this.gameObject;
            arrange.GetComponent<note_arrange>().writelock=false;
            GetComponent<putnote>().enabled=false;
        }
    }
}
