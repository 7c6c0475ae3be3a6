/*
 * Loads the scene numbered scene when the component first starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class setting : MonoBehaviour
{
    public int scene;
    void Start()
    {
        SceneManager.LoadScene(scene);
    }
}
