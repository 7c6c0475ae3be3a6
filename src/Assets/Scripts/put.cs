/*
 * Calibrates input latency by placing a note ahead of a turning needle by a fixed time plus a
 * stored bias. Buttons shift the bias, which is kept in bias.txt under persistent data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;

public class put : MonoBehaviour
{
    /// <summary>
    /// deltime and bias_time are in milliseconds.
    /// </summary>
    public float deltime;
    public GameObject note;
    public GameObject niddle;
    public long bias_time;
    float starttime = 1, begintime;
    bool begin;
    float speed;
    public GameObject text;
    void Start()
    {
        Application.targetFrameRate = 120;
        Destroy(GameObject.Find("data"));
        this.begintime = Time.time;
        bias_time = long.Parse(readbias());
        text.GetComponent<Text>().text = "延迟 " + this.bias_time;
    }

    void Update()
    {
        // Starts only once, after 1 s, when the needle's rotation quaternion z is near zero, which
        // for a turn about z alone means within about 5.7 degrees of the start.
        if ((!this.begin) && (Time.time - this.begintime > this.starttime) && (Mathf.Abs(this.niddle.transform.rotation.z) < 0.05f))
        {
            this.GetComponent<AudioSource>().enabled = true;
            this.speed = this.niddle.GetComponent<rotate>().speed;
            this.note.SetActive(true);
            this.note.transform.rotation = niddle.transform.rotation;
            // The lead angle in degrees is milliseconds times deg/s over 1000; e.g. 1000 ms plus a
            // 20 ms bias at 180 deg/s gives 183.6 degrees.
            this.note.transform.Rotate(new Vector3(0, 0, (this.deltime + this.bias_time) * this.speed / 1000));
            this.begin = true;
        }
    }

    public void addbias(string str)
    {
        // A change is kept only if the total stays under 500 ms either way, and the note is turned
        // by the same amount.
        if (Mathf.Abs(this.bias_time + long.Parse(str)) < 500)
        {
            this.bias_time += long.Parse(str);
            this.note.transform.Rotate(new Vector3(0, 0, long.Parse(str) * this.speed / 1000));
            text.GetComponent<Text>().text = "延迟 " + this.bias_time;
        }
    }

    /// <summary>
    /// Replaces bias.txt with the current bias, and a missing file is only logged before it is
    /// created.
    /// </summary>
    public void writebias(string s)
    {
        string path = Application.persistentDataPath + "/";
        string filename = "bias.txt";
        FileInfo fi = new FileInfo(path + filename);

        if (!fi.Exists)
        {
            Debug.Log("fail to open path" + path + filename);
        }

        fi.Delete();
        StreamWriter sw = fi.CreateText();
        sw.WriteLine(this.bias_time.ToString());
        sw.Close();
    }

    /// <summary>
    /// If bias.txt is absent, it is first seeded from the copy bundled in the app's assets, fetched
    /// through a jar:file URL in a blocking wait, or with "0" when that text is empty; the first
    /// line is then returned and Start parses it as a long.
    /// </summary>
    string readbias()
    {
        string path = Application.persistentDataPath + "/";
        string filename = "bias.txt";
        string str;
        if (!File.Exists(path + filename))
        {
            UnityWebRequest request = UnityWebRequest.Get("jar:file://" + Application.dataPath + "!/assets/" + filename);
            request.SendWebRequest();
            while (!request.isDone)
            {
            }
            string temp = request.downloadHandler.text;
            if (temp == "")
            {
                temp = "0";
            }
            StreamWriter sw = File.CreateText(path + filename);
            sw.WriteLine(temp);
            sw.Close();
        }
        StreamReader sr = File.OpenText(path + filename);
        str = sr.ReadLine();
        sr.Close();
        return str;
    }
}
