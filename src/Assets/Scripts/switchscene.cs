/*
 * Fades this sprite in over one second from when the component is first enabled, then resets the
 * time scale and loads the scene at build index scene. realtimeSinceStartup keeps the fade running
 * even while timeScale is 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class switchscene : MonoBehaviour
{
    float lasttime = 1;
    float begintime;
    public int scene;
    Color tempcolor;
    void Start()
    {
        this.tempcolor = this.GetComponent<SpriteRenderer>().color;
        this.begintime = Time.realtimeSinceStartup;
    }

    void Update()
    {
        if (Time.realtimeSinceStartup - this.begintime < this.lasttime)
        {
            float alpha = (Time.realtimeSinceStartup - this.begintime) / this.lasttime;
            this.GetComponent<SpriteRenderer>().color = new Color(this.tempcolor.r, this.tempcolor.g, this.tempcolor.b, alpha);
        }
        else
        {
            Time.timeScale = 1;
            SceneManager.LoadScene(this.scene);
        }
    }

    /// <summary>
    /// Sets the target build index from a UI string.
    /// </summary>
    public void message(string str)
    {
        this.GetComponent<switchscene>().scene = int.Parse(str);
    }
}
