using UnityEngine;

public class note_info : MonoBehaviour
{
    // Start is called before the first frame update
    public float outtime; 
    public int id;//音符的时间以及id值
    public int type; //判定点(0是单点，1是长条点，2是滑动点)以及类型
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
