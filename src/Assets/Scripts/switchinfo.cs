/*
 * Shows details of the song selected in the slide list and fills the persistent songinfo object.
 * Start caches text positions and loads the score config. When the slide's node changes or
 * setlevel marks a change, Update writes the name, artist, chart path with a difficulty suffix,
 * background, and stored rank and score. It then starts a fade-and-rise animation that textleap
 * advances each frame. On first run, readConfig copies a bundled default into persistent storage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;


public class switchinfo : MonoBehaviour
{
    public GameObject scrollview;
    public GameObject data;
    public GameObject songname;
    public GameObject composer;
    public GameObject rank;
    public GameObject score;

    public int level;

    /// <summary>
    /// Starts true so the first Update fills the panel even if the node never changes.
    /// </summary>
    bool changed = true;

    GameObject content;
    int node;
    public float textleapdistance = 15f;
    float textleapspeed = 60f;
    float distance;
    bool dotextleap = false;
    Vector3 songnamepos;
    Vector3 composerpos;
    Vector3 rankpos;
    config conf;
    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 120;
        content = scrollview.GetComponent<slide>().content;
        songnamepos = songname.GetComponent<RectTransform>().localPosition;
        composerpos = composer.GetComponent<RectTransform>().localPosition;
        rankpos = rank.GetComponent<RectTransform>().localPosition;
        node = scrollview.GetComponent<slide>().node;
        conf = readConfig();
        Debug.Log("read config finished");
    }

    // Update is called once per frame
    void Update()
    {
        if (scrollview.GetComponent<slide>().node != node || changed)
        {
            changed = false;
            node = scrollview.GetComponent<slide>().node;
            GameObject nodeobj = content.transform.GetChild(node).gameObject;
            songname.GetComponent<Text>().text = nodeobj.GetComponent<info>().songname;
            composer.GetComponent<Text>().text = nodeobj.GetComponent<info>().artistname;

            dotextleap = true;
            // Resetting distance restarts the animation from the bottom on every change.
            distance = textleapdistance;

            data.GetComponent<songinfo>().songname = nodeobj.GetComponent<info>().songname;
            data.GetComponent<songinfo>().songpath = nodeobj.GetComponent<info>().songpath;
            data.GetComponent<songinfo>().notepath = nodeobj.GetComponent<info>().notepath;
            data.GetComponent<songinfo>().bgimg = nodeobj.GetComponent<Image>().sprite;
            data.GetComponent<songinfo>().level = level;
            // The level picks the chart suffix: 0 _ez, 1 _hd, 2 _sp, replacing the plain notepath
            // set just above.
            if (level == 0) data.GetComponent<songinfo>().notepath = nodeobj.GetComponent<info>().notepath + "_ez";
            else if (level == 1) data.GetComponent<songinfo>().notepath = nodeobj.GetComponent<info>().notepath + "_hd";
            else if (level == 2) data.GetComponent<songinfo>().notepath = nodeobj.GetComponent<info>().notepath + "_sp";
            // Searches linearly for the entry matching both name and level; if none matches, rank
            // and score keep the previous song's text.
            for (int i = 0; i < conf.songnum; i++)
            {
                if (conf.songlist[i].songname == nodeobj.GetComponent<info>().songname && conf.songlist[i].level == level)
                {
                    rank.GetComponent<Text>().text = conf.songlist[i].rank;
                    rank.GetComponent<Text>().color = rank2color(conf.songlist[i].rank);
                    score.GetComponent<Text>().text = conf.songlist[i].score.ToString();
                    // Pads the score with leading zeros to seven digits, e.g. 98500 becomes
                    // 0098500.
                    while (score.GetComponent<Text>().text.Length < 7)
                    {
                        score.GetComponent<Text>().text = "0" + score.GetComponent<Text>().text;
                    }
                    if (conf.songlist[i].able == false)
                    {
                        // A disabled entry gets a trailing tilde on its title.
                        songname.GetComponent<Text>().text += "~";
                    }
                    break;
                }
            }
        }

        textleap();
    }

    public void quit(string s)
    {
        // Disabling this component stops Update and with it the panel refreshes and animation.
        GetComponent<switchinfo>().enabled = false;
    }

    public void setlevel (int l)
    {
        level = l;
        // Clamps to 0..2, e.g. 5 becomes 2 and -1 becomes 0, then flags a refresh for the next
        // Update.
        level = Mathf.Max(level, 0);
        level = Mathf.Min(2, level);
        changed = true;
    }
    public void setlevel(float l)
    {
        // The cast truncates toward zero, so 1.9 selects level 1.
        level = (int)l;
        level = Mathf.Max(level, 0);
        level = Mathf.Min(2, level);
        changed = true;
    }

    /// <summary>
    /// distance falls from textleapdistance to 0 at textleapspeed units per second, 0.25 s for 15
    /// at 60. Alpha t rises from 0 to 1 with it, while title and artist rise into place from
    /// distance below.
    /// </summary>
    void textleap()
    {
        if (dotextleap)
        {
            distance -= Time.deltaTime * textleapspeed;
            if(distance < 0)
            {
                distance = 0;
                dotextleap = false;
            }

            Color c = songname.GetComponent<Text>().color;
            Color c2 = composer.GetComponent<Text>().color;
            Color c3 = rank.GetComponent<Text>().color;
            Color c4 = score.GetComponent<Text>().color;
            // Rank and score only fade; their positions are not moved.
            float t = (textleapdistance - distance) / textleapdistance;
            songname.GetComponent<Text>().color = new Color(c.r, c.g, c.b, t);
            composer.GetComponent<Text>().color = new Color(c2.r, c2.g, c2.b, t);
            rank.GetComponent<Text>().color = new Color(c3.r, c3.g, c3.b, t);
            score.GetComponent<Text>().color = new Color(c4.r, c4.g, c4.b, t);
            songname.GetComponent<RectTransform>().localPosition = new Vector3(songnamepos.x, songnamepos.y - distance, songnamepos.z);
            composer.GetComponent<RectTransform>().localPosition = new Vector3(composerpos.x, composerpos.y - distance, composerpos.z);
        }
    }

    public config readConfig()
    {
        string path = Application.persistentDataPath + "/";
        string filename = "config.json";
        // The bundled configs/config text asset is copied out on first run so a file exists in
        // persistent storage before reading.
        if (!File.Exists(path + filename))
        {
            Debug.Log("first in");
            TextAsset temp = Resources.Load("configs/config") as TextAsset;
            Debug.Log(temp.text);
            StreamWriter sw = File.CreateText(path + filename);
            sw.WriteLine(temp.text);
            sw.Close();
        }
        StreamReader sr = File.OpenText(path + filename);
        // Only the first line is parsed, so the stored JSON must be on one line, as
        // JsonUtility.ToJson writes it by default.
        string line = sr.ReadLine();
        Debug.Log(line);
        config res = JsonUtility.FromJson<config>(line);
        sr.Close();
        return res;
    }

    /// <summary>
    /// Maps ranks X, Z, S and F to tints; any other rank, including the default "n", is white.
    /// </summary>
    Color rank2color(string rank)
    {
        if(rank == "X")
        {
            return new Color(1, 0.7f, 0.7f, 1);
        }else if(rank == "Z")
        {
            return new Color(0.5f, 0.9f, 1, 1);
        }
        else if(rank == "S")
        {
            return new Color(1, 0.95f, 0.6f, 1);
        }
        else if(rank == "F")
        {
            return new Color(0.7f, 0.7f, 0.7f, 1);
        }
        return new Color(1, 1, 1, 1);
    }
}
