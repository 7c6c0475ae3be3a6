/*
 * Serializable records for JsonUtility: config holds a player name and a flat score list, one
 * entry per song and level, with songnum giving its length.
 */
using UnityEngine;

[System.Serializable]
public class songscore {
    public string songname;
    public int level_num;
    public int level;
    public int score;
    public int perfect_num, early_num, late_num, bad_num, miss_num;
    public bool fullcombo;
    public string rank = "";
    public bool able = true;
}

[System.Serializable]
public class config
{
    public string playername;
    public int songnum;
    public songscore[] songlist;
}
