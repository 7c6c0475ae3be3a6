using UnityEngine;
using UnityEngine.UI;

public class interaction : MonoBehaviour
{
    // Start is called before the first frame update
    string[] dialogs;
    int length;
    public GameObject text;
    void Start()
    {
        Application.targetFrameRate=120;
        // Drops any data object left over from an earlier scene.
        Destroy(GameObject.Find("data"));
        TextAsset s=Resources.Load("documents/dialogs") as TextAsset;
        // One dialog per line of the resource text.
        dialogs=s.text.Split('\n');
        length=dialogs.Length;
    }

    // Update is called once per frame
    void Update()
    {
    }
    //随机获取当前dialog栏的文本
    public string getdialog(){
        // The int overload excludes length, so every line can be picked.
        return dialogs[Random.Range(0,length)];
    }
    //设定当前dialog栏的文本
    //若输入为空，则随机输出
    public void setdialog(string s){
        if(s==""){
            text.GetComponent<Text>().text=getdialog();
        }else{
            text.GetComponent<Text>().text=s;
        }
    }
}
