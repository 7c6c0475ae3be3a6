/*
 * When the component first starts, it shows the board and writes the grade and score into the
 * result labels. It also writes the combo and judgement counts, plus an ALL PERFECT or FULL COMBO
 * line.
 */
using UnityEngine;
using UnityEngine.UI;

public class rank : MonoBehaviour
{
    //结算界面：评级、分数、最大连击以及各判定数
    public int score,maxcombo,perfectnum,goodnum,badnum,missnum;
    public bool fullcombo,allperfect;
    public GameObject board;
    public Text trank,tscore,tcombo,tperfect,tgood,tbad,tmiss,tfull;
    void Start()
    {
        board.SetActive(true);
        trank.text=getrank(score);
        tscore.text=score.ToString();
        // The score is padded with leading zeros to seven digits, so 98500 shows as 0098500.
        while(tscore.text.Length<7){
            tscore.text="0"+tscore.text;
        }
        tcombo.text=maxcombo.ToString();
        tperfect.text=perfectnum.ToString();
        tgood.text=goodnum.ToString();
        tbad.text=badnum.ToString();
        tmiss.text=missnum.ToString();
        if(allperfect){
            tfull.text="ALL PERFECT";
        }else if(fullcombo){
            tfull.text="FULL COMBO";
        }
    }
    /// <summary>
    /// The thresholds are checked from the top down, so 912345 gives S, 1000000 or more gives X and
    /// anything below 600000 gives F.
    /// </summary>
    public string getrank(int s){
        if(s>=1000000) return "X";
        if(s>=950000) return "Z";
        if(s>=900000) return "S";
        if(s>=800000) return "A";
        if(s>=700000) return "B";
        if(s>=600000) return "C";
        return "F";
    }
}
