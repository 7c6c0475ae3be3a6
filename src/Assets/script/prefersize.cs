using UnityEngine;

public class prefersize : MonoBehaviour
{
    // Start is called before the first frame update
    [Header("默认屏幕长宽比")]
    [Range(0, 1)]
    public float prefer_size;
    float hpw;
    void Start()
    {
        hpw=((float)Screen.height)/Screen.width;
        // Scale is the square root of prefer_size over height/width; 0.5 on a square screen gives
        // about 0.71.
        float r=Mathf.Pow(prefer_size/hpw,0.5f);
        GetComponent<Transform>().localScale = new Vector3(r, r, 1);
    }

    // Update is called once per frame
    void Update()
    {
        hpw=((float)Screen.height)/Screen.width;
        float r=Mathf.Pow(prefer_size/hpw,0.5f);
        GetComponent<Transform>().localScale = new Vector3(r, r, 1);
    }
}
