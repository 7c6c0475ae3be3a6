/*
 * Toggles a tap-sound setting stored as one line in tapsound.txt under persistent data, and shows
 * it by dimming one of two buttons. switchbutton changes only the in-memory state and the buttons,
 * so write has to be called to save the value. On start the value is read, and the file is first
 * seeded from the app's bundled assets if it is absent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.IO;

public class switchtapsound : MonoBehaviour
{
    public GameObject button1, button2;
    string state;
    /// <summary>
    /// Button alphas for the selected and unselected looks.
    /// </summary>
    float aon = 0.8f, aoff = 0.2f;
    void Start()
    {
        state = this.read();

        // "0" dims button1 and brightens button2, while any other value, including a null line
        // from an empty file, does the opposite.
        if (state == "0")
        {
            this.button1.GetComponent<Image>().color = new Color(this.button1.GetComponent<Image>().color.r, this.button1.GetComponent<Image>().color.g, this.button1.GetComponent<Image>().color.b, aoff);
            this.button2.GetComponent<Image>().color = new Color(this.button2.GetComponent<Image>().color.r, this.button2.GetComponent<Image>().color.g, this.button2.GetComponent<Image>().color.b, aon);
        }
        else
        {
            this.button1.GetComponent<Image>().color = new Color(this.button1.GetComponent<Image>().color.r, this.button1.GetComponent<Image>().color.g, this.button1.GetComponent<Image>().color.b, aon);
            this.button2.GetComponent<Image>().color = new Color(this.button2.GetComponent<Image>().color.r, this.button2.GetComponent<Image>().color.g, this.button2.GetComponent<Image>().color.b, aoff);
        }
    }

    void Update()
    {
        
    }

    /// <summary>
    /// Takes the state string from the UI without saving it.
    /// </summary>
    public void switchbutton(string s)
    {
        state = s;

        if (state == "0")
        {
            this.button1.GetComponent<Image>().color = new Color(this.button1.GetComponent<Image>().color.r, this.button1.GetComponent<Image>().color.g, this.button1.GetComponent<Image>().color.b, aoff);
            this.button2.GetComponent<Image>().color = new Color(this.button2.GetComponent<Image>().color.r, this.button2.GetComponent<Image>().color.g, this.button2.GetComponent<Image>().color.b, aon);
        }
        else
        {
            this.button1.GetComponent<Image>().color = new Color(this.button1.GetComponent<Image>().color.r, this.button1.GetComponent<Image>().color.g, this.button1.GetComponent<Image>().color.b, aon);
            this.button2.GetComponent<Image>().color = new Color(this.button2.GetComponent<Image>().color.r, this.button2.GetComponent<Image>().color.g, this.button2.GetComponent<Image>().color.b, aoff);
        }
    }

    string read()
    {
        string path = Application.persistentDataPath + "/";
        string filename = "tapsound.txt";
        string str;
        // When the file is absent, it is created from the bundled copy fetched with a blocking
        // loop on the request, or with "0" if that text is empty.
        if (!File.Exists(path + filename))
        {
            UnityWebRequest request = UnityWebRequest.Get("jar:file://" + Application.dataPath + "!/assets/" + filename);
            request.SendWebRequest();
            while (!request.isDone)
            {
            }
            string temp = request.downloadHandler.text;
            if (temp == "")
            {
                temp = "0";
            }
            StreamWriter sw = File.CreateText(path + filename);
            sw.WriteLine(temp);
            sw.Close();
        }
        StreamReader sr = File.OpenText(path + filename);
        str = sr.ReadLine();
        sr.Close();
        return str;
    }

    /// <summary>
    /// Replaces the file with the current state, and a missing file is only logged before it is
    /// created.
    /// </summary>
    public void write(string s)
    {
        string path = Application.persistentDataPath + "/";
        string filename = "tapsound.txt";
        FileInfo fi = new FileInfo(path + filename);

        if (!fi.Exists)
        {
            Debug.Log("fail to open path" + path + filename);
        }

        fi.Delete();
        StreamWriter sw = fi.CreateText();
        sw.WriteLine(this.state);
        sw.Close();
    }
}
