using UnityEngine;
using UnityEngine.UI;
public class pause : MonoBehaviour
{
    public GameObject song;
    bool ispaused=false;//表示游戏当前是否已经被暂停的参数
    // Start is called before the first frame update
    void Start()
    {
        
    }
    
    // Update is called once per frame
    void Update()
    {
       
    }

    public void setPause(){
        // Does nothing while this component is disabled.
        if(GetComponent<pause>().enabled){
            //取反
            ispaused=!ispaused;
            if(ispaused){
                //设置游戏的时间比例为0.游戏的所有时间单位就变为0，暂停游戏
                Time.timeScale=0;
                //暂停音频
                song.GetComponent<AudioSource>().Pause();
            }else{
                // Restores normal time; the song is started only if it is not already playing.
                Time.timeScale=1 ;
                if(!song.GetComponent<AudioSource>().isPlaying){
                    song.GetComponent<AudioSource>().Play();
                }
                //恢复游戏
            }
        }
    }
}
