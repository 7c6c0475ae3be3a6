/*
 * Holds the chosen song, chart path, background, level and autoplay flag, and keeps them across
 * scene loads.
 */
using UnityEngine;

public class songinfo : MonoBehaviour
{
    public string songname;
    public string notepath;
    public string songpath;
    public Sprite bgimg;
    public int level;
    public bool autoplay;

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
