using UnityEngine;

public class copy : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject obj,par;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Each key press spawns one active clone of obj at obj's pose, parented under par.
        if(Input.anyKeyDown){
            GameObject newobj=Instantiate(obj,obj.transform.position,obj.transform.rotation);
            newobj.SetActive(true);
            newobj.transform.parent=par.transform;
        }
    }
}
