using UnityEngine;

public class clockeffect : MonoBehaviour
{
    public GameObject circle;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Clones circle under its own parent and activates it, so the template can stay inactive.
    /// </summary>
    public void wave(){
        GameObject newcircle=Instantiate(this.circle);
        newcircle.transform.parent=circle.transform.parent;
        newcircle.SetActive(true);
    }
}
