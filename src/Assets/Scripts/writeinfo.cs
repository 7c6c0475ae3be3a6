/*
 * Serializable chart data for JsonUtility: writeinfo holds song timing, speed arrays and a note
 * list. noteperframe groups notes with an angle array. A new note starts with every number zero
 * and an empty id.
 */
using System;
using UnityEngine;

[System.Serializable]
public class note
{
    public long starttime;
    public int type;
    public int trace;
    public int angle;
    public string id;
    public note()
    {
        id = "";
        type = 0;
        trace = 0;
        angle = 0;
        starttime = 0;
    }
}
[System.Serializable]
public class writeinfo
{
    public float bpm;
    public string songwriter;
    public int notenum;
    public int songdelay;
    public float[] speed1;
    public float[] speed2;
    public note[] notelist;
}

[System.Serializable]
public class noteperframe
{
    public int notenum;
    public note[] notelist;
    public int[] angle;
}
