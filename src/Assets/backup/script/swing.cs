using UnityEngine;

public class swing : MonoBehaviour
{
    // Start is called before the first frame update
    public float maxangle;
    public float deltatime;
    float starttime;
    void Start()
    {
        starttime=Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // Swings between -maxangle and +maxangle, one full cycle every deltatime seconds.
        float angle=maxangle*Mathf.Sin(Mathf.PI*2*(Time.time-starttime)/deltatime);
        GetComponent<rotate>().setangle(angle);
    }
}
