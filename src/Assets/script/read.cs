/*
 * Loads the chart named by the songinfo on the object called data, plays the song and starts the
 * clock. Each frame it sets both needles' speeds for the current bar and spawns copies of note1 or
 * note2 one bar ahead of each note's time. Once note_arrange's previous_id reaches the note count,
 * it waits one second and calls setrank a single time. Bias and tap sound come from files in the
 * persistent data folder.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class read : MonoBehaviour
{
    //读取谱面：按小节设定指针速度，提前一小节放置音符
    public float spn;
    public GameObject niddle,niddle2,note1,note2,background,arrange;
    songinfo song;
    writeinfo chart;
    float begintime,endtime;
    int next;
    bool finished;
    void Awake()
    {
        song=GameObject.Find("data").GetComponent<songinfo>();
        TextAsset data=Resources.Load("texts/"+song.notepath) as TextAsset;
        chart=JsonUtility.FromJson<writeinfo>(data.text);
        // For 500 notes, spn is 1000000 / 500 = 2000.
        spn=1000000f/chart.notenum;
    }
    void Start()
    {
        GetComponent<AudioSource>().clip=Resources.Load(song.songpath) as AudioClip;
        GetComponent<AudioSource>().Play();
        begintime=Time.time;
        background.GetComponent<Image>().sprite=song.bgimg;
        arrange.GetComponent<note_arrange>().autoplay=song.autoplay;
        arrange.GetComponent<note_arrange>().bias=float.Parse(readfile("bias.txt"));
        arrange.GetComponent<note_arrange>().sound=readfile("tapsound.txt")=="1";
        niddle.GetComponent<rotate>().setangle(90);
        niddle2.GetComponent<rotate>().setangle(90);
    }

    void Update()
    {
        // One bar is 240 / bpm seconds, which is four beats: at 120 bpm it lasts 2 s.
        float timeperframe=240/chart.bpm;
        // Chart time is seconds since Start minus songdelay, which is given in milliseconds. It is
        // negative before the delay ends, and the needles stay still until then.
        float t=Time.time-begintime-chart.songdelay/1000f;//谱面时间
        // With t = 5 and 2 s bars, frame is 2. Past the end of a speed array, the last entry keeps
        // being used.
        int frame=Mathf.Max(0,(int)(t/timeperframe));
        niddle.GetComponent<rotate>().speed=t<0?0:chart.speed1[Mathf.Min(frame,chart.speed1.Length-1)];
        niddle2.GetComponent<rotate>().speed=t<0?0:chart.speed2[Mathf.Min(frame,chart.speed2.Length-1)];
        // Notes are taken in list order, and each is spawned once its starttime in ms minus one
        // bar is reached. With 2 s bars, a note at 10000 ms appears at t = 8. A note waits for
        // every note before it in the list.
        while(next<chart.notenum&&chart.notelist[next].starttime/1000f-timeperframe<=t){
            note n=chart.notelist[next];
            GameObject go=n.trace==0?note1:note2;
            GameObject obj=Instantiate(go,go.transform.position,go.transform.rotation);
            obj.transform.parent=go.transform.parent;
            obj.transform.localScale=go.transform.localScale;
            obj.transform.Rotate(0,0,n.angle);
            // The judgement time is on the Time.time clock: begintime plus (songdelay + starttime
            // + bias) / 1000.
            obj.GetComponent<note_info>().outtime=begintime+(chart.songdelay+n.starttime+arrange.GetComponent<note_arrange>().bias)/1000f;
            obj.GetComponent<note_info>().id=int.Parse(n.id);
            obj.GetComponent<note_info>().type=n.type;
            obj.SetActive(true);
            next++;
        }
        //所有音符都已判定一秒后结算
        if(arrange.GetComponent<note_arrange>().previous_id<chart.notenum){
            // endtime follows Time.time until all notes are judged, so the one-second wait counts
            // from that moment.
            endtime=Time.time;
        }else if(!finished&&Time.time-endtime>=1){
            finished=true;
            arrange.GetComponent<note_arrange>().setrank();
        }
    }
    /// <summary>
    /// Returns the first line of the file, or "0" when the file does not exist. Start parses this
    /// as the bias and compares it with "1" for the tap sound.
    /// </summary>
    string readfile(string filename){
        string path=Application.persistentDataPath+"/"+filename;
        if(!File.Exists(path)){
            return "0";
        }
        return File.ReadAllLines(path)[0];
    }
}
