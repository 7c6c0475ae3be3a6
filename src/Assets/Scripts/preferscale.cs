/*
 * Scales a UI element by comparing the screen's height-to-width ratio with prefersize, and once at
 * start moves its anchored position by that ratio; getscale only logs the screen size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class preferscale : MonoBehaviour
{
    [Range(0f, 1f)]
    [Header("默认屏幕长宽比")]public float prefersize;
    float hpw, x, y;
    // Start is called before the first frame update
    void Start()
    {
        hpw = (float)Screen.height / Screen.width;
        // Screens taller than prefersize shrink the element: prefersize 0.5 on a ratio of 2.0
        // gives 0.25 to the power 0.8, about 0.33.
        float rate = Mathf.Pow(prefersize / hpw, 0.8f);
        GetComponent<RectTransform>().localScale = new Vector3(rate, rate, 1);
        x = GetComponent<RectTransform>().anchoredPosition.x;
        y = GetComponent<RectTransform>().anchoredPosition.y;
        // Position is scaled only here and uses the plain ratio, not the 0.8 power; Update
        // rescales but never moves it.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(x * prefersize / hpw, y * prefersize / hpw);
    }

    // Update is called once per frame
    void Update()
    {
        hpw = (float)Screen.height / Screen.width;
        float rate = Mathf.Pow(prefersize / hpw, 0.8f);
        GetComponent<RectTransform>().localScale = new Vector3(rate, rate, 1);
    }

    public void getscale()
    {
        Debug.Log("Width: " + Screen.width.ToString());
        Debug.Log("Height: " + Screen.height.ToString());
        Debug.Log((float)Screen.height / Screen.width);
    }
}
