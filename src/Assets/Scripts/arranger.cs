/*
 * Edits a rhythm chart in Unity by cutting the song into fixed-length frames of 240/bpm seconds,
 * where each frame stores two needle rotation speeds and up to 500 notes kept in start-time order.
 * UI buttons call the public methods to move between frames, set speeds, add, delete, copy and
 * paste notes, preview with audio, and load or save a JSON chart. Update recomputes the frame
 * length from the bpm field on every tick, and during playback it advances the frame each time the
 * audio clock passes a frame boundary. A note's start time in milliseconds comes from how far its
 * trace's needle has turned by that frame and from the typed angle.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Text;
using System.IO;

public class arranger : MonoBehaviour
{
    private AudioSource source;

    /// <summary>
    /// These Text fields are read as the typed values, and where a value must be written back, the
    /// code writes to the parent InputField of the Text instead.
    /// </summary>
    public Text angle, delay, bpm, type, trace, frametext, savepath, songwriter;
    public InputField speed, speed2;
    public GameObject note1, note2, niddle, niddle2;
    public GameObject sigline;

    /// <summary>
    /// Clones drawn for the shown frame, filled from index 0 without gaps.
    /// </summary>
    GameObject[] noteonshow;
    /// <summary>
    /// Frame and note capacities: getframe refuses frame indices outside 0..999, and adding a note
    /// to a frame that already holds 500 throws IndexOutOfRangeException.
    /// </summary>
    const int maxframe = 1000, maxnote = 500;
    /// <summary>
    /// frame is the frame being edited or played, and framecount is the highest frame index
    /// reached; savejson writes frames 0 through framecount.
    /// </summary>
    int frame, framecount;
    /// <summary>
    /// timeperframe is in seconds, and speedbase is the degrees per second that turn a needle once
    /// per frame, e.g. bpm 120 gives 2 s and 180 deg/s.
    /// </summary>
    float timeperframe, speedbase;
    /// <summary>
    /// Needle speeds in degrees per second for each frame, where -1 marks a frame whose speed has
    /// not been set yet.
    /// </summary>
    float[] speedperframe, speedperframe2;
    public noteperframe[] npf;
    noteperframe dup;
    /// <summary>
    /// Index of the frame marked by copy; paste reads that frame as it is at paste time, not as it
    /// was when it was copied.
    /// </summary>
    int dupframe;

    bool onplay;
    
    public writeinfo jsoninfo;

    void Start()
    {
        this.jsoninfo = new writeinfo();
        this.source = this.GetComponent<AudioSource>();
        this.speedperframe = new float[maxframe];
        this.speedperframe2 = new float[maxframe];
        this.npf = new noteperframe[maxframe];
        for (int i = 0; i < maxframe; i++)
        {
            // -1 means unset, and getframe later fills such a frame from the one before it.
            this.speedperframe[i] = -1;
            this.speedperframe2[i] = -1;
            this.npf[i] = new noteperframe();
            this.npf[i].notenum = 0;
            this.npf[i].notelist = new note[maxnote];
            this.npf[i].angle = new int[maxnote];
            Debug.Log(this.npf[i].notenum);
        }
        // speedbase is still 0 here, so frame 0 gets 0 until Update replaces it once a bpm is
        // entered.
        this.speedperframe[0] = this.speedbase;
        this.speedperframe2[0] = this.speedbase / 2;
        noteonshow = new GameObject[maxnote];
    }

    void Update()
    {
        if (this.bpm.text != "")
        {
            float lastbase = this.speedbase;
            // 240/bpm seconds is four beats per frame, and speedbase makes a speed multiplier of 1
            // turn the needle 360 degrees over one frame.
            this.timeperframe = 240 / float.Parse(this.bpm.text);
            this.speedbase = 360 / this.timeperframe;
            // Frame 0 speeds follow the new base only while they still equal the old defaults of
            // 1x and 0.5x, so a speed set by hand survives a bpm change.
            if (this.speedperframe[0] == lastbase && this.speedperframe2[0] == lastbase / 2)
            {
                this.speedperframe[0] = this.speedbase;
                this.speedperframe2[0] = this.speedbase / 2;
            }

            if (this.onplay)
            {
                // Playback pushes the current frame's speeds to both needles on every tick.
                this.niddle.GetComponent<rotate>().speed = this.speedperframe[this.frame];
                this.niddle2.GetComponent<rotate>().speed = this.speedperframe2[this.frame];
                // End of the current frame on the audio clock, shifted by the delay field in
                // milliseconds; e.g. frame 2 with 2 s frames and a delay of 500 gives 6.5 s.
                float t = (this.frame + 1) * timeperframe + float.Parse(this.delay.text) / 1000.0f;
                if (this.source.time >= t)
                {
                    this.getframe("1");
                }
            }
            this.frametext.text = this.frame.ToString();
        }
        if (this.angle.text != "")
        {
            // Keeps the signal line at the typed angle.
            this.sigline.GetComponent<rotate>().setangle(float.Parse(this.angle.text));
        }
    }

    #region 按钮响应函数
    /// <summary>
    /// Moves by a signed step parsed from s, and a step that would leave 0..maxframe-1 is ignored.
    /// </summary>
    public void getframe(string s)
    {
        Debug.Log(s);
        int step = int.Parse(s);
        if (this.frame + step >= 0 && this.frame + step < maxframe)
        {
            this.frame += step;
            this.framecount = Mathf.Max(this.frame, this.framecount);
            // An unset speed inherits the previous frame's speed, so a speed holds until it is
            // changed; the speed boxes then show it as a multiple of speedbase.
            if (this.frame > 0 && this.speedperframe[this.frame] == -1)
            {
                this.speedperframe[this.frame] = this.speedperframe[this.frame - 1];
            }
            this.speed.text = (this.speedperframe[this.frame] / this.speedbase).ToString();
            if (this.frame > 0 && this.speedperframe2[this.frame] == -1)
            {
                this.speedperframe2[this.frame] = this.speedperframe2[this.frame - 1];
            }
            this.speed2.text = (this.speedperframe2[this.frame] / this.speedbase).ToString();
            Debug.Log(this.speedperframe[this.frame]);
            this.show(this.frame);
        }
    }

    /// <summary>
    /// Stores the speed boxes for the current frame as multiples of speedbase, where an empty box
    /// resets to 1x for the first needle and 0.5x for the second; e.g. 1.5 with speedbase 180
    /// stores 270.
    /// </summary>
    public void setspeed()
    {
        if (this.speed.text == "")
        {
            this.speedperframe[this.frame] = this.speedbase;
        }
        else
        {
            this.speedperframe[this.frame] = float.Parse(this.speed.text) * this.speedbase;
        }
        if (this.speed2.text == "")
        {
            this.speedperframe2[this.frame] = this.speedbase / 2;
        }
        else
        {
            this.speedperframe2[this.frame] = float.Parse(this.speed2.text) * this.speedbase;
        }
    }

    /// <summary>
    /// Redraws the notes of the current frame.
    /// </summary>
    void show(int f)
    {
        // Stops at the first empty slot because slots are filled from index 0.
        for (int i = 0; i < noteonshow.Length; i++)
        {
            if (this.noteonshow[i] == null)
            {
                break;
            }
            Destroy(this.noteonshow[i]);
        }
        for (int i = 0; i < this.npf[this.frame].notenum; i++)
        {
            GameObject go;
            // Trace 0 uses the note1 template and any other trace uses note2; the clone takes the
            // template's parent, position and scale, then turns by the note's angle.
            if (this.npf[this.frame].notelist[i].trace == 0)
            {
                go = this.note1;
            }
            else
            {
                go = this.note2;
            }
            this.noteonshow[i] = Instantiate(go, go.transform.position, go.transform.rotation);
            this.noteonshow[i].transform.parent = go.transform.parent;
            this.noteonshow[i].transform.localScale = go.transform.localScale;
            this.noteonshow[i].transform.Rotate(0, 0, this.npf[this.frame].angle[i]);
            // Type 0 shows the tap child, 1 shows the drag child, and any other value shows the
            // slide child.
            if (this.npf[this.frame].notelist[i].type == 0)
            {
                this.noteonshow[i].transform.Find("notetap").gameObject.SetActive(true);
            }
            else if (this.npf[this.frame].notelist[i].type == 1)
            {
                this.noteonshow[i].transform.Find("notedrag").gameObject.SetActive(true);
            }
            else
            {
                this.noteonshow[i].transform.Find("noteslide").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Adds a note at the typed angle and trace to the current frame, or only changes the type of
    /// an existing note with the same angle and trace.
    /// </summary>
    public void add(string s)
    {
        int tp = 0;
        Debug.Log(npf[frame].notenum);
        // Frame start in seconds.
        float starttime = this.timeperframe * this.frame;
        float angletime = 0;
        float curspeed, deltangle;
        long tmpstarttime;
        // Sums how far the chosen trace's needle has turned over all earlier frames, in degrees.
        for (int i = 0; i < this.frame; i++)
        {
            if (int.Parse(this.trace.text) == 0)
            {
                angletime += this.timeperframe * this.speedperframe[i];
            }
            else
            {
                angletime += this.timeperframe * this.speedperframe2[i];
            }
        }
        // Rounded to whole degrees, then wrapped into 0..359.
        angletime = (int)(angletime + 0.5f);
        while (angletime >= 360)
        {
            angletime -= 360;
        }
        while (angletime < 0)
        {
            angletime += 360;
        }
        if (int.Parse(this.trace.text) == 0)
        {
            curspeed = this.speedperframe[this.frame];
        }
        else
        {
            curspeed = this.speedperframe2[this.frame];
        }
        // With a negative speed the needle turns the other way, so the angle gap is taken in the
        // opposite direction.
        if (curspeed >= 0)
        {
            deltangle = float.Parse(this.angle.text) - angletime;
        }
        else
        {
            deltangle = -float.Parse(this.angle.text) + angletime;
        }
        // The start time in ms is the frame start plus the time the needle needs to cover the gap;
        // e.g. with 2 s frames at 180 deg/s, frame 1 and angle 90, angletime 360 wraps to 0, the
        // gap is 90, and 90/180 = 0.5 s gives 2500.
        tmpstarttime = (long)(1000 * starttime + deltangle / curspeed * 1000);

        tp = 0;
        // The scan stops at the first note that starts later, and that index is where the new note
        // goes so the list stays ordered by start time.
        for (; tp < this.npf[this.frame].notenum; tp++)
        {
            // The typed angle is truncated to an int before comparing, the same way it is stored.
            if (this.npf[this.frame].angle[tp] == (int)float.Parse(this.angle.text) && this.npf[this.frame].notelist[tp].trace == int.Parse(this.trace.text))
            {
                this.npf[this.frame].notelist[tp].type = int.Parse(this.type.text);
                this.show(this.frame);
                return;
            }
            if (this.npf[this.frame].notelist[tp].starttime > tmpstarttime)
            {
                break;
            }
        }
        Debug.Log(tp);
        // The end slot gets a fresh note object before the shift, because the shift copies fields
        // into existing objects rather than moving references.
        this.npf[this.frame].notelist[this.npf[this.frame].notenum] = new note();
        this.npf[this.frame].angle[this.npf[this.frame].notenum] = 0;
        // Shifts the notes at tp and above up by one slot.
        for (int i = this.npf[this.frame].notenum; i > tp; i--)
        {
            this.npf[this.frame].notelist[i].starttime = this.npf[this.frame].notelist[i - 1].starttime;
            this.npf[this.frame].notelist[i].trace = this.npf[this.frame].notelist[i - 1].trace;
            this.npf[this.frame].notelist[i].type = this.npf[this.frame].notelist[i - 1].type;
            this.npf[this.frame].angle[i] = this.npf[this.frame].angle[i - 1];
        }
        this.npf[this.frame].notelist[tp].starttime = tmpstarttime;
        this.npf[this.frame].notelist[tp].trace = int.Parse(this.trace.text);
        this.npf[this.frame].notelist[tp].type = int.Parse(this.type.text);
        this.npf[this.frame].angle[tp] = (int)float.Parse(this.angle.text);
        this.npf[this.frame].notenum++;
        this.show(this.frame);
    }

    public void clear()
    {
        // Only the count is reset, so old entries stay in the arrays until later adds overwrite
        // them.
        this.npf[this.frame].notenum = 0;
        this.show(this.frame);
    }

    public void copy()
    {
        this.dupframe = this.frame;
    }

    /// <summary>
    /// Copies speeds and notes from the marked frame into the current one, keeping angles and
    /// shifting each start time by whole frames; e.g. with 2 s frames, copying frame 3 to frame 5
    /// adds 4000 ms to each start time.
    /// </summary>
    public void paste()
    {
        this.speedperframe[this.frame] = this.speedperframe[this.dupframe];
        this.speedperframe2[this.frame] = this.speedperframe2[this.dupframe];
        this.npf[this.frame].notenum = this.npf[this.dupframe].notenum;
        for (int i = 0; i < this.npf[this.dupframe].notenum; i++)
        {
            this.npf[this.frame].angle[i] = this.npf[this.dupframe].angle[i];
            // Fresh note objects keep the two frames from sharing notes.
            this.npf[this.frame].notelist[i] = new note();
            this.npf[this.frame].notelist[i].starttime = this.npf[this.dupframe].notelist[i].starttime + (long)(this.timeperframe * 1000 * (this.frame - this.dupframe));
            this.npf[this.frame].notelist[i].type = this.npf[this.dupframe].notelist[i].type;
            this.npf[this.frame].notelist[i].trace = this.npf[this.dupframe].notelist[i].trace;
        }
        this.show(this.frame);
    }

    /// <summary>
    /// Removes the first note matching the typed angle and trace and closes the gap; if none
    /// matches, the frame is unchanged.
    /// </summary>
    public void del(string s)
    {
        int tp = 0;
        for (tp = 0; tp < this.npf[this.frame].notenum; tp++)
        {
            if (this.npf[this.frame].angle[tp] == (int)float.Parse(this.angle.text) && this.npf[this.frame].notelist[tp].trace == int.Parse(this.trace.text))
            {
                for (int i = tp; i < this.npf[this.frame].notenum - 1; i++)
                    {
                        this.npf[this.frame].notelist[i].starttime = this.npf[this.frame].notelist[i + 1].starttime;
                        this.npf[this.frame].notelist[i].type = this.npf[this.frame].notelist[i + 1].type;
                        this.npf[this.frame].notelist[i].trace = this.npf[this.frame].notelist[i + 1].trace;
                        this.npf[this.frame].angle[i] = this.npf[this.frame].angle[i + 1];
                    };
                this.npf[this.frame].notenum--;
                break;
            }
        }
        this.show(this.frame);
    }

    /// <summary>
    /// "play" starts the audio at the current frame's start plus the delay and lets the needles
    /// turn, while any other string stops them and parks each needle where it would be at the frame
    /// start.
    /// </summary>
    public void play(string s)
    {
        if (s == "play")
        {
            float timebase;
            timebase = this.timeperframe * this.frame;
            this.source.time = timebase + long.Parse(this.delay.text) / 1000.0f;
            this.source.Play();
            this.niddle.GetComponent<rotate>().enabled = true;
            this.niddle2.GetComponent<rotate>().enabled = true;
            this.onplay = true;
        }
        else
        {
            this.onplay = false;
            this.niddle.GetComponent<rotate>().enabled = false;
            this.niddle2.GetComponent<rotate>().enabled = false;
            this.niddle.transform.rotation = new Quaternion(0, 0, 0, 0);
            this.niddle2.transform.rotation = new Quaternion(0, 0, 0, 0);
            // The needle angle at the frame start is 90 degrees plus the sum of speed times frame
            // length over earlier frames, worked out separately for each needle with its own
            // speeds.
            float d = 0;
            for (int i = 0; i < this.frame; i++)
            {
                d = d + this.speedperframe[i] * this.timeperframe;
            }
            this.niddle.transform.Rotate(0, 0, 90 + d);
            d = 0;
            for (int i = 0; i < this.frame; i++)
            {
                d = d + this.speedperframe2[i] * this.timeperframe;
            }
            this.niddle2.transform.Rotate(0, 0, 90 + d);
            // The audio is paused and seeked to the frame start so the next play begins in step.
            this.source.Pause();
            float timebase;
            timebase = this.timeperframe * this.frame;
            this.source.time = timebase + long.Parse(this.delay.text) / 1000.0f;
        }
    }

    /// <summary>
    /// Replaces all note data with a chart read from Resources/texts under the name in the save
    /// path field.
    /// </summary>
    public void loadjson()
    {
        this.npf = new noteperframe[maxframe];
        for (int i = 0; i < maxframe; i++)
        {
            this.npf[i] = new noteperframe();
            this.npf[i].notenum = 0;
            this.npf[i].notelist = new note[maxnote];
            this.npf[i].angle = new int[maxnote];
            Debug.Log(this.npf[i].notenum);
        }
        TextAsset data = Resources.Load("texts/" + savepath.text) as TextAsset;
        this.jsoninfo = JsonUtility.FromJson<writeinfo>(data.text);
        int j = 0;
        // Writing the parent InputField's text updates the visible Text that the rest of the class
        // reads.
        this.delay.transform.parent.GetComponent<InputField>().text = this.jsoninfo.songdelay.ToString();
        this.songwriter.transform.parent.GetComponent<InputField>().text = this.jsoninfo.songwriter;
        this.bpm.transform.parent.GetComponent<InputField>().text = this.jsoninfo.bpm.ToString();
        float t = 0;
        long bias_start_time = 10;
        // Only as many frames as the file holds are overwritten, and later frames keep their
        // earlier speeds.
        for (int i = 0; i < this.jsoninfo.speed1.Length; i++)
        {
            speedperframe[i] = this.jsoninfo.speed1[i];
            speedperframe2[i] = this.jsoninfo.speed2[i];
        }
        this.timeperframe = 240 / this.jsoninfo.bpm;
        if (this.timeperframe == 0)
        {
            Debug.Log("bpm not legal");
            return;
        }
        // Notes are dealt into frames in file order and j only moves forward, so this relies on
        // the notes being sorted by start time, which savejson checks.
        for (int i = 0; i < this.jsoninfo.notenum; i++)
        {
            // A note within 10 ms before a frame boundary counts as the next frame; e.g. with 2000
            // ms frames, a note at 1995 ms meets 1995 >= 1990 and goes to frame 1.
            while (this.jsoninfo.notelist[i].starttime >= t + this.timeperframe * 1000 - bias_start_time)
            {
                j++;
                t = t + this.timeperframe * 1000;
            }
            this.npf[j].notelist[this.npf[j].notenum] = new note();
            this.npf[j].notelist[this.npf[j].notenum].starttime = this.jsoninfo.notelist[i].starttime;
            this.npf[j].notelist[this.npf[j].notenum].trace = this.jsoninfo.notelist[i].trace;
            this.npf[j].notelist[this.npf[j].notenum].type = this.jsoninfo.notelist[i].type;
            this.npf[j].angle[this.npf[j].notenum] = this.jsoninfo.notelist[i].angle;
            this.npf[j].notenum++;
        }
        this.framecount = this.jsoninfo.speed1.Length - 1;
        this.show(this.frame);
    }

    /// <summary>
    /// Flattens frames 0..framecount into one note list in frame order, together with speeds, bpm,
    /// writer and delay, and writes it as UTF-8 JSON under Assets/Resources/texts, where loadjson
    /// reads it back.
    /// </summary>
    public void savejson()
    {
        this.jsoninfo.bpm = float.Parse(this.bpm.text);
        this.jsoninfo.songwriter = this.songwriter.text;
        int len = 0;
        // The first pass counts the notes to size the array.
        for (int i = 0; i <= this.framecount; i++)
        {
            len += this.npf[i].notenum;
        }
        this.jsoninfo.notelist = new note[len];
        this.jsoninfo.notenum = len;
        len = 0;
        this.jsoninfo.speed1 = new float[this.framecount + 1];
        this.jsoninfo.speed2 = new float[this.framecount + 1];
        for (int sp = 0; sp <= this.framecount; sp++)
        {
            this.jsoninfo.speed1[sp] = this.speedperframe[sp];
            this.jsoninfo.speed2[sp] = this.speedperframe2[sp];
        }
        for (int i = 0; i <= this.framecount; i++)
        {
            for (int j = 0; j < this.npf[i].notenum; j++)
            {
                this.jsoninfo.notelist[len] = new note();
                this.jsoninfo.notelist[len].starttime = this.npf[i].notelist[j].starttime;
                this.jsoninfo.notelist[len].trace = this.npf[i].notelist[j].trace;
                this.jsoninfo.notelist[len].type = this.npf[i].notelist[j].type;
                // id is the note's index within its frame, so ids repeat across frames.
                this.jsoninfo.notelist[len].id = j.ToString();
                this.jsoninfo.notelist[len].angle = this.npf[i].angle[j];
                // Logs the frame and note wherever start times go backwards, since loadjson needs
                // them in order.
                if (len > 0 && this.jsoninfo.notelist[len].starttime < this.jsoninfo.notelist[len - 1].starttime)
                {
                    Debug.LogError("frame:" + i.ToString() + ", note:" + j.ToString());
                }
                len++;
            }
        }
        this.jsoninfo.songdelay = int.Parse(this.delay.text);
        Debug.Log(this.framecount);
        string json = JsonUtility.ToJson(this.jsoninfo);
        string filename = savepath.text;
        string physical_path = Application.dataPath + "/Resources/texts/" + filename + ".json";
        File.WriteAllText(physical_path, json, Encoding.UTF8);
        Debug.Log("save:::"+physical_path);
    }

    /// <summary>
    /// Adds d degrees to the angle field through its InputField, and Update then turns the signal
    /// line.
    /// </summary>
    public void addangle(float d){
        this.angle.transform.parent.GetComponent<InputField>().text = (float.Parse(this.angle.text) + d).ToString();
        Debug.Log(this.angle.text);
    }
    #endregion
}
