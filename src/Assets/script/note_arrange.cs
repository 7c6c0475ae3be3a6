/*
 * Judges taps, holds and slides against a queue of live notes, and keeps score, combo and
 * per-judgement counts. putnote appends notes to previous_note and pop_note removes them, and
 * writelock keeps each side off the queue while the other uses it. Each frame Update first drops
 * overdue notes from the front as misses, then matches touches, or in autoplay the clock, to notes
 * inside the timing window and enables each judged note's destroy component. setrank passes the
 * totals to rank, and outside autoplay setconfig stores a better result for the current song and
 * level in config.json.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class note_arrange : MonoBehaviour
{
    // Start is called before the first frame update
    const int max_num = 10000;
    /// <summary>
    /// Incremented once for every note that is judged or missed.
    /// </summary>
    public int previous_id;
    public GameObject[] previous_note;
    public GameObject geer;
    public Text tscore;
    public Text tcombo;
    public int perfect_num=0;
    public int good_num=0;
    public int early_num=0;
    public int late_num=0;
    public int bad_num=0;
    public int miss_num=0;
    public float score=0;
    public int combo;
    private int maxcombo=0;
    /// <summary>
    /// Count of filled slots in previous_note; putnote raises it when appending and pop_note lowers
    /// it.
    /// </summary>
    public int note_num;
    /// <summary>
    /// Flag shared with putnote: each side touches the queue only while the flag is false, and
    /// holds it for the duration.
    /// </summary>
    public bool writelock;
    float perfecttime=0.07f;//设定处于极好点时间的范围
    /// <summary>
    /// An offset under 0.07 s adds a full spn as perfect, under 0.095 s adds spn/2 as early or
    /// late, and up to 0.1 s either side is still bad; for example, t=0.08 counts as late.
    /// </summary>
    float goodtime=0.095f;
    float badtime_b=-0.1f,badtime_e=0.1f;//设定处于坏点时间的范围，大于坏点时间为错过
    public bool sound=true;
    public GameObject tapsound;
    public GameObject dragsound;
    public GameObject slidesound;
    public GameObject debugtext;
    public GameObject lighteffect;
    public GameObject delay;
    public GameObject clockeffectsystem;
    float abledistance = 1.5f;
    float slidedistance = 2.0f;
    /// <summary>
    /// Score per note: a perfect adds spn and a good adds spn/2.
    /// </summary>
    float spn;
    /// <summary>
    /// A hit note's destroy.lasttime, so the note lingers 0.3 s for its effect before it is
    /// removed.
    /// </summary>
    float destroytime = 0.3f;
    public float bias;
    public bool autoplay = false;
    void Start()
    {
        combo=0;
        maxcombo=0;
        score=0;
        previous_note=new GameObject[max_num];
        for(int i=0;i<max_num;i++){
            previous_note[i]=null;
        }
        // spn is copied once, so later changes on read are not seen here.
        spn=geer.GetComponent<read>().spn;
    }

    // Update is called once per frame
    void Update()
    {
        // Best streak so far, which setrank compares with the note totals.
        maxcombo=Mathf.Max(maxcombo,combo);
        // The combo counter shows only from 5 upward.
        if(combo>=5){
            tcombo.text=combo.ToString();
        }else{
            tcombo.text="";
        }
        // Within half a note's worth of the maximum, the score snaps to 1000000 so float error
        // from summing spn still shows the full score; with spn 1000, 999600 becomes 1000000.
        if(1000000f-score<spn/2){
            score=1000000f;
        }
        tscore.text=((int)score).ToString();//显示分数
        //按时间顺序判定坏点失误
        while(0<note_num){
            // t is how far the front note's outtime lies in the past; a positive value means it is
            // already due.
            float t=Time.time-previous_note[0].GetComponent<note_info>().outtime;//设定偏离时间
            // Holds (type 1) miss once they are more than 0.095 s late; other types have until 0.1
            // s.
            if(previous_note[0].GetComponent<note_info>().type==1){
                if(t<=goodtime){
                    break;
                }else{
                    // A miss removes the note with no linger delay, resets the combo, pins the
                    // delay slider at the late limit and shows miss at full alpha.
                    previous_id++;
                    previous_note[0].GetComponent<destroy>().enabled=true;
                    previous_note[0].GetComponent<destroy>().lasttime=0;
                    combo=0;
                    miss_num++;
                    delay.GetComponent<Slider>().value=badtime_e;
                    debugtext.GetComponent<Text>().text="miss";
                    debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                    debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);
                    // Popping index 0 moves the next note to the front, so the loop goes on until
                    // the queue is empty or the front note is still inside its window.
                    pop_note(0);
                }
            }else{
                if(t>badtime_e){
                    previous_id++;
                    previous_note[0].GetComponent<destroy>().enabled=true;
                    previous_note[0].GetComponent<destroy>().lasttime=0;
                    combo=0;
                    miss_num++;
                    delay.GetComponent<Slider>().value=badtime_e;
                    debugtext.GetComponent<Text>().text="miss";
                    debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                    debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);
                    pop_note(0);
                }else{
                    break;
                }
            }
        }
        // Judging runs only when putnote does not hold the lock, and the lock is released at the
        // end.
        if(writelock==false){
            writelock=true;
            //将轨迹颜色渐变
            if(Input.touchCount>0){
                // Any touch sets the lighteffect sprite's alpha to 0.3 and keeps its colour.
                float alpha=0.3f;
                lighteffect.GetComponent<SpriteRenderer>().color=new Color(lighteffect.GetComponent<SpriteRenderer>().color.r,
                lighteffect.GetComponent<SpriteRenderer>().color.g,lighteffect.GetComponent<SpriteRenderer>().color.b,alpha);
            }
            if(autoplay){
                for(int i=0;i<note_num;i++){
                    // Autoplay hits a note once its outtime lies before the middle of the current
                    // frame and scores it as perfect; at 1/120 s frames, a note at 10.000 is hit
                    // on the first frame after about 9.9958.
                    float t=Time.time+Time.deltaTime/2-previous_note[i].GetComponent<note_info>().outtime;
                    if(t>0){
                        if(sound==true){
                            // The note's sound is rewound and enabled, and destroy.sound makes
                            // destroy enable the source again when it fires.
                            previous_note[i].GetComponent<AudioSource>().time=0;
                            previous_note[i].GetComponent<AudioSource>().enabled=true;
                            previous_note[i].GetComponent<destroy>().sound=true;
                        }
                        this.clockeffect();
                        delay.GetComponent<Slider>().value=t;
                        score+=spn;
                        previous_id++;
                        perfect_num++;
                        combo++;
                        previous_note[i].GetComponent<destroy>().lasttime=destroytime;
                        previous_note[i].GetComponent<destroy>().enabled=true;
                        pop_note(i);
                        debugtext.GetComponent<Text>().text="perfect";
                        debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                        debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);
                    }
                }
            }else{
                // For each touch, the notes are scanned in queue order, and the break after a
                // judgement moves on to the next touch, so one touch judges at most one note per
                // frame.
                for(int f=0;f<Input.touchCount;f++){
                for(int i=0;i<note_num;i++){
                    float t=Time.time-previous_note[i].GetComponent<note_info>().outtime;
                    Camera.main.ScreenToWorldPoint(Input.touches[f].position);
                    //点击轨道，且判定存在且为点击音符，将该音符删除
                    if(previous_note[i].GetComponent<note_info>().type == 0 && 
                    Input.touches[f].phase == TouchPhase.Began){
                        // A tap outside -0.1 to 0.1 s is ignored for this note, and the scan moves
                        // on to the next note.
                        if(t<badtime_b||t>badtime_e){
                            continue;
                        }
                        //添加点击特效
                        if(sound==true){
                            previous_note[i].GetComponent<AudioSource>().time=0;
                            previous_note[i].GetComponent<AudioSource>().enabled=true;
                            previous_note[i].GetComponent<destroy>().sound=true;
                        }
                        this.clockeffect();

                        delay.GetComponent<Slider>().value=t;
                        Debug.Log("tap");
                        previous_id++;
                        //对在极好点附近的点击进行判定
                        if(Mathf.Abs(t)<perfecttime){
                            previous_note[i].GetComponent<destroy>().lasttime=destroytime;
                            score+=spn;
                            combo++;
                            perfect_num++;
                            delay.GetComponent<Slider>().value=t;
                            debugtext.GetComponent<Text>().text="perfect";
                            debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                        debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);
                        }else if(Mathf.Abs(t)<goodtime){
                            previous_note[i].GetComponent<destroy>().lasttime=destroytime;
                            score+=spn/2;
                            combo++;
                            good_num++;
                            // In the good band the sign of t decides: a positive value is after
                            // outtime and counts as late, a negative one as early.
                            if(t>0){
                                debugtext.GetComponent<Text>().text="late";
                                late_num++;
                            }else{
                                debugtext.GetComponent<Text>().text="early";
                                early_num++;
                            }
                            debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                        debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);

                        }else{
                            // A bad tap removes the note with no linger delay and breaks the combo
                            // but adds no score.
                            previous_note[i].GetComponent<destroy>().lasttime=0;
                            combo=0;
                            bad_num++;
                            debugtext.GetComponent<Text>().text="bad";
                            debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                        debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);
                            }
                        previous_note[i].GetComponent<destroy>().enabled=true;
                        pop_note(i);
                        Debug.Log(t);
                        break;
                    }
                    //点击滑动轨道，且判定存在
                        if(previous_note[i].GetComponent<note_info>().type==1&&
                        (Input.touches[f].phase == TouchPhase.Stationary||Input.touches[f].phase == TouchPhase.Moved
                        ||Input.touches[f].phase == TouchPhase.Began)){
                        // Holds accept a touch that began, stayed or moved, so a finger already
                        // down when the note arrives still scores, and any such touch inside the
                        // window counts as perfect.
                        if(t<badtime_b||t>badtime_e){
                            continue;
                        }
                        //添加滑动特效
                        if(sound==true){
                            previous_note[i].GetComponent<AudioSource>().time=0;
                            previous_note[i].GetComponent<destroy>().sound=true;
                        }
                        this.clockeffect();
                        // For holds the slider shows only lateness, so an early hold reads 0.
                        delay.GetComponent<Slider>().value=Mathf.Max(0,t);
                        score+=spn;
                        previous_id++;
                        perfect_num++;
                        combo++;
                        previous_note[i].GetComponent<destroy>().lasttime=destroytime;
                        // destroy waits until about the note's outtime: an early hit at t=-0.05
                        // with a 1/60 s frame gets 0.033 s, and a late hit gets 0.
                        previous_note[i].GetComponent<destroy>().destroytime=Mathf.Max(0,-t-Time.deltaTime);
                        previous_note[i].GetComponent<destroy>().enabled=true;
                        debugtext.GetComponent<Text>().text="perfect";
                        debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                        debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);
                        pop_note(i);
                        break;
                    }
                    // Slides (type 2) score only with a moving touch inside the window; otherwise
                    // the note stays queued for another touch or for the miss check.
                    if(previous_note[i].GetComponent<note_info>().type==2&&Input.touches[f].phase == TouchPhase.Moved
                    &&t>=badtime_b&&t<=badtime_e){
                        if(sound==true){
                            previous_note[i].GetComponent<AudioSource>().time=0;
                            previous_note[i].GetComponent<destroy>().sound=true;
                        }
                        this.clockeffect();
                        delay.GetComponent<Slider>().value=t;
                        score+=spn;
                        previous_id++;
                        perfect_num++;
                        combo++;
                        debugtext.GetComponent<Text>().text="perfect";
                        debugtext.GetComponent<Text>().color=new Color(debugtext.GetComponent<Text>().color.r,
                        debugtext.GetComponent<Text>().color.g,debugtext.GetComponent<Text>().color.b,1);
                        previous_note[i].GetComponent<destroy>().lasttime=destroytime;
                        previous_note[i].GetComponent<destroy>().destroytime=Mathf.Max(0,-t-Time.deltaTime);
                        previous_note[i].GetComponent<destroy>().enabled=true;
                        pop_note(i);
                        break;
                    }
                }
                }
            }
            writelock=false;
        }
    }
    //计算距离
    float getdistance(float x1,float y1,float x2,float y2){
        float distance = Mathf.Sqrt((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2));
        return distance;
    }
    //note（轨道）删除运算，将后面的note提前，并更新存储数组
    void pop_note(int idx){
        // An index out of range is ignored; otherwise the later entries shift down one slot in
        // order and the freed last slot is cleared.
        if(note_num>0 && idx>=0 && idx<note_num){
            for(int i=idx;i<note_num-1;i++){
                previous_note[i]=previous_note[i+1];
            }
            previous_note[note_num-1]=null;
            note_num-=1;
        }
    }
    /// <summary>
    /// Hides the in-play display, copies the totals into rank and enables it, then removes the data
    /// object and disables this component so Update stops judging.
    /// </summary>
    public void setrank(){
        tscore.gameObject.SetActive(false);
        tcombo.gameObject.SetActive(false);
        delay.gameObject.SetActive(false);
        debugtext.SetActive(false);
        GetComponent<rank>().score=(int)score;
        GetComponent<rank>().maxcombo=maxcombo;
        GetComponent<rank>().perfectnum=perfect_num;
        GetComponent<rank>().goodnum=good_num;
        GetComponent<rank>().badnum=bad_num;
        GetComponent<rank>().missnum=miss_num;
        // Full combo needs the best streak to equal all judged and missed notes, so no bad or miss
        // broke it; all perfect also needs every one of them to be perfect.
        if(maxcombo==perfect_num+good_num+bad_num+miss_num){
            GetComponent<rank>().fullcombo=true;
            if(maxcombo==perfect_num){
                GetComponent<rank>().allperfect=true;
            }else GetComponent<rank>().allperfect=false;
        }
        else GetComponent<rank>().fullcombo=false;
        GetComponent<rank>().enabled=true;
        // setconfig runs before the data object is destroyed, because it reads the song name and
        // level from it.
        if(!autoplay)
            setconfig();
        Destroy(GameObject.Find("data"));
        this.enabled=false;
    }
    void setconfig(){
        //将结果存储至config
        GameObject songdata=GameObject.Find("data");
        // Entries match on song name and level; a run replaces the stored stats only with a higher
        // score, and fullcombo is ORed so a stored full combo stays set.
        config conf=GetComponent<switchinfo>().readConfig();
        for(int i=0;i<conf.songnum;i++){
            if(conf.songlist[i].songname==songdata.GetComponent<songinfo>().songname&&
            conf.songlist[i].level==songdata.GetComponent<songinfo>().level){
                if(score>conf.songlist[i].score){
                    conf.songlist[i].score=(int)score;
                    conf.songlist[i].perfect_num=perfect_num;
                    conf.songlist[i].early_num=early_num;
                    conf.songlist[i].miss_num=miss_num;
                    conf.songlist[i].bad_num=bad_num;
                    conf.songlist[i].fullcombo=conf.songlist[i].fullcombo|GetComponent<rank>().fullcombo;
                    conf.songlist[i].rank=GetComponent<rank>().getrank((int)score);
                }
            }
        }
        // The whole config is written again as one JSON line in config.json under
        // persistentDataPath.
        string path=Application.persistentDataPath+"/";
        string file="config.json";
        FileInfo fileinfo=new FileInfo(path+file);
        if(!fileinfo.Exists){
            Debug.Log("fail to open path"+path+file);
        }
        fileinfo.Delete();
        StreamWriter sw = fileinfo.CreateText();
        sw.WriteLine(JsonUtility.ToJson(conf));
        sw.Close();
    }
    /// <summary>
    /// Each hit spawns one wave from the clock effect.
    /// </summary>
    public void clockeffect(){
        clockeffectsystem.GetComponent<clockeffect>().wave();
    }
}
