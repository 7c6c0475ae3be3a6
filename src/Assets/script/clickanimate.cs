using UnityEngine;

public class clickanimate : MonoBehaviour
{
    public Animator anim;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Fires the isclicked trigger on anim; the animator decides what plays.
    /// </summary>
    public void onclick(){
        anim.SetTrigger("isclicked");
    }
}
