/*
 * Turns a left mouse press into one of three menu actions by testing the world-space click point
 * against each button's box. Setsize writes a button's box edges into the shared left, right, up
 * and down fields, so each check must follow its own Setsize call. The start box quits, the
 * restart box loads scene index 1, and the setting box enables that object's setting component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class quit : MonoBehaviour
{
    // Start is called before the first frame update
    public GameObject start,restart,setting;
    float left,right,up,down;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0)){
            Vector3 position=Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Setsize(start);
            if(position.x > left && position.x < right && position.y < up && position.y > down){
                Debug.Log("quit");
                Application.Quit();
                Debug.Log("start");
            }
            Setsize(restart);
            if(position.x > left && position.x < right && position.y < up && position.y > down){
                SceneManager.LoadScene(1);
                Debug.Log("restart");
            }
            Setsize(setting);
            if(position.x > left && position.x < right && position.y < up && position.y > down){
                setting.GetComponent<setting>().enabled=true;
                Debug.Log("settings");
            }
        }
    }
    /// <summary>
    /// The box is the button's position plus or minus half its lossyScale; a button at x=2 with
    /// scale 1 spans 1.5 to 2.5.
    /// </summary>
    void Setsize(GameObject button){
        left=button.transform.position.x-button.transform.lossyScale.x/2;
        right=button.transform.position.x+button.transform.lossyScale.x/2;
        up=button.transform.position.y+button.transform.lossyScale.y/2;
        down=button.transform.position.y-button.transform.lossyScale.y/2;
    }
}
