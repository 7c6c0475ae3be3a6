/*
 * Mirrors the slide list's selected node onto this Image. Start copies the sprite of the selected
 * entry, and Update copies it again whenever slide.node differs from the cached index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class switchbackground : MonoBehaviour
{
    public GameObject scrollview;
    GameObject content;
    int node;
    // Start is called before the first frame update
    void Start()
    {
        content = scrollview.GetComponent<slide>().content;
        node = scrollview.GetComponent<slide>().node;
        GameObject nodeobj = content.transform.GetChild(node).gameObject;
        GetComponent<Image>().sprite = nodeobj.GetComponent<Image>().sprite;
    }

    // Update is called once per frame
    void Update()
    {
        // Comparing with the cached node avoids reassigning the sprite every frame; content is
        // cached in Start, so slide's content must already be assigned then.
        if(scrollview.GetComponent<slide>().node != node)
        {
            node = scrollview.GetComponent<slide>().node;
            GameObject nodeobj = content.transform.GetChild(node).gameObject;
            GetComponent<Image>().sprite = nodeobj.GetComponent<Image>().sprite;
        }
    }
}
