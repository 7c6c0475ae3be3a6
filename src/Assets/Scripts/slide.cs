/*
 * Drives a vertical scrolling song list that snaps to nodes spaced height units apart. Each frame
 * Update measures scroll speed from the content's anchored y and asks findnear for the node to
 * settle on. It clamps that node to the active-entry count and, when the node changes, plays a
 * click through soundsource and the entry's preview clip. When the list is not held, the
 * ScrollRect deceleration depends on speed, and slow motion eases into place. addnode steps by
 * whole nodes, and initconfig writes a default score file for all active entries.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class slide : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public GameObject soundsource;
    public GameObject content;
    /// <summary>
    /// Content velocity in units per second, positive while anchored y grows; findnear reads its
    /// sign for direction.
    /// </summary>
    public float speed;
    /// <summary>
    /// Node n rests at anchored y = n * height.
    /// </summary>
    public float height;
    public int node;//µ±Ç°½ÚµãÎ»ÖÃ
    private float minspeed = 50;
    private float slowspeed = 500;
    public float maxspeed = 1000f;
    private float curposy;
    public bool isTouch;//ÊÇ·ñ±»Ìù×¡
    private int nodeid;//ÒªÇÐ»»µ½µÄÔªËØid
    /// <summary>
    /// Counted up from its inspector value in Start, one per active child of content.
    /// </summary>
    public int maxnum;
    public void OnBeginDrag(PointerEventData eventData)
    {
        isTouch = true;
    }
    public void OnDrag(PointerEventData eventData)
    {
        Vector2 v = Camera.main.WorldToScreenPoint(GetComponent<RectTransform>().position);
        Debug.Log(eventData.position.y);
        // A drag counts as holding the list only while the pointer stays within two node heights
        // of this object's screen position; outside that band the snapping code runs even
        // mid-drag.
        if (eventData.position.y < v.y + height * 2 && eventData.position.y > v.y - height * 2)
        {
            isTouch = true;
        }
        else isTouch = false;
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        isTouch = false;
    }
    // Start is called before the first frame update
    void Start()
    {
        curposy = content.GetComponent<RectTransform>().anchoredPosition.y;
        for (int i = 0; i < content.transform.childCount; i++)
        {
            if (content.transform.GetChild(i).gameObject.activeSelf)
            {
                maxnum++;
            }
        }

        // The node's inspector value picks the entry whose preview plays first.
        GetComponent<AudioSource>().clip = content.transform.GetChild(node).gameObject.GetComponent<AudioSource>().clip;
        GetComponent<AudioSource>().Play();
    }

    // Update is called once per frame
    void Update()
    {
        // Speed is taken before curposy is refreshed, so it measures this frame's movement.
        speed = (content.GetComponent<RectTransform>().anchoredPosition.y - curposy) / Time.deltaTime;
        curposy = content.GetComponent<RectTransform>().anchoredPosition.y;
        nodeid = findnear();
        // Scrolling beyond either end can give a negative index or one past the last entry, so it
        // is clamped to 0..maxnum-1.
        if (nodeid < 0)
        {
            nodeid = 0;
        }
        if(nodeid >= maxnum)
        {
            nodeid = maxnum - 1;
        }
        if (node != nodeid)
        {
            Debug.Log("sound");
            node = nodeid;
            // Switching soundsource off and on again resets it for the selection click.
            soundsource.GetComponent<AudioSource>().enabled = false;
            soundsource.GetComponent<AudioSource>().enabled = true;
            GetComponent<AudioSource>().clip = content.transform.GetChild(node).gameObject.GetComponent<AudioSource>().clip;
            GetComponent<AudioSource>().Stop();
            GetComponent<AudioSource>().Play();
        }
        if (!isTouch)
        {
            // Below minspeed, y moves 20% of the way to node * height each frame; e.g. from 130
            // toward 100 it goes to 124, then 119.2.
            if (Mathf.Abs(speed) < minspeed)
            {
                //** ÒýÈëËÙ¶È²¹³¥ **//
                content.GetComponent<RectTransform>().anchoredPosition = new Vector2(content.GetComponent<RectTransform>().anchoredPosition.x, content.GetComponent<RectTransform>().anchoredPosition.y * 0.8f + height * node * 0.2f);
            }
            else if (Mathf.Abs(speed) < slowspeed)
            {
                // Medium speeds are damped hard so the list slows down quickly near a node.
                GetComponent<ScrollRect>().decelerationRate = 0.1f;
            }
            else
            {//** ¿ìËÙ»¬¶¯Ê±Öð½¥¼õ»º¹öÂÖËÙ¶È **//
                // Fast flings keep more momentum before they drop below slowspeed.
                GetComponent<ScrollRect>().decelerationRate = 0.7f;
            }
        }
        else
        {
            // A rate of 1 leaves the ScrollRect's inertia undamped while held.
            GetComponent<ScrollRect>().decelerationRate = 1f;
        }
    }

    /// <summary>
    /// Splits y into a whole node and a remainder, then rounds up past a threshold set by motion: a
    /// quarter height moving up, three quarters moving down, half when still or held. E.g. height
    /// 100 and y 130 moving up: 30 is not under 25, so node 2.
    /// </summary>
    int findnear()
    {
        int node = (int)(content.GetComponent<RectTransform>().anchoredPosition.y / height);
        if (!isTouch)
        {
            if (speed > 0)//ÏòÉÏ»¬¹ö
            {
                if (content.GetComponent<RectTransform>().anchoredPosition.y - node * height < height / 4)
                {
                    return node;
                }
                else
                {
                    return node + 1;
                }
            }
            else if (speed < 0)//ÏòÏÂ»¬¹ö
            {
                if (content.GetComponent<RectTransform>().anchoredPosition.y - node * height < height / 4 * 3) 
                {
                    return node;
                }
                else
                {
                    return node+1;
                }
            }
            else
            {//¾²Ö¹Ê±ÔòÕÒ¾àÀë½ü½ÚµãÎ»ÖÃ
                if (content.GetComponent<RectTransform>().anchoredPosition.y - node * height < height / 2)
                {
                    return node;
                }
                else
                {
                    return node + 1;
                }
            }
        }
        else
        {
            if (content.GetComponent<RectTransform>().anchoredPosition.y - node * height < height / 2)
            {
                return node;
            }
            else
            {
                return node + 1;
            }
        }
    }

    public void addnode(int d)
    {
        // Moves content by d node heights only if the target stays in 0..maxnum-1; the snapping in
        // Update then settles it.
        if(node+d >= 0 && node+d < maxnum)
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(content.GetComponent<RectTransform>().anchoredPosition.x, content.GetComponent<RectTransform>().anchoredPosition.y + height * d);
    }

    /// <summary>
    /// Builds three entries per active child, levels 0 to 2, rank "n", and writes them as JSON to
    /// Resources/configs, the asset readConfig in switchinfo copies on first run.
    /// </summary>
    public void initconfig()
    {
        string jsonstring;
        config writeconfig = new config();
        writeconfig.songnum = maxnum * 3;
        writeconfig.songlist = new songscore[writeconfig.songnum];
        int cnt = 0;
        for (int i = 0; i < content.transform.childCount; i++)
        {
            if (content.transform.GetChild(i).gameObject.activeSelf)
            {
                for(int j = 0; j < 3; j++)
                {
                    writeconfig.songlist[cnt] = new songscore();
                    writeconfig.songlist[cnt].songname = content.transform.GetChild(i).gameObject.GetComponent<info>().songname;
                    writeconfig.songlist[cnt].level = j;
                    writeconfig.songlist[cnt].level_num = 0;
                    writeconfig.songlist[cnt].rank = "n";
                    writeconfig.songlist[cnt].able = true;
                    cnt++;
                }
            }
        }

        jsonstring = JsonUtility.ToJson(writeconfig);
        Debug.Log(jsonstring);
        File.WriteAllText(Application.dataPath + "/Resources/configs/config.json", jsonstring, System.Text.Encoding.UTF8);

        Debug.Log("config saved");

    }
}
