/*
 * Shows a fading shadow of the needle: each key press snaps this object to the needle's rotation
 * and sets the named child sprite's alpha to 0.5, which Update then lowers by 0.5 per second, so
 * the shadow is gone after one second.
 */
using UnityEngine;

public class cast : MonoBehaviour
{
    public GameObject niddle;
    GameObject niddlecast;
    void Start()
    {
        this.niddlecast = this.transform.Find("指针").gameObject;
    }

    void Update()
    {
        if (this.niddlecast.GetComponent<SpriteRenderer>().color.a > 0)
        {
            // Clamped at 0 so alpha never goes negative.
            float alpha = Mathf.Max(this.niddlecast.GetComponent<SpriteRenderer>().color.a - 0.5f * Time.deltaTime, 0);
            this.niddlecast.GetComponent<SpriteRenderer>().color = new Color(this.niddlecast.GetComponent<SpriteRenderer>().color.r, this.niddlecast.GetComponent<SpriteRenderer>().color.g, this.niddlecast.GetComponent<SpriteRenderer>().color.b, alpha);
        }
        if (Input.anyKeyDown)
        {
            this.transform.rotation = this.niddle.transform.rotation;
            this.niddlecast.GetComponent<SpriteRenderer>().color = new Color(this.niddlecast.GetComponent<SpriteRenderer>().color.r, this.niddlecast.GetComponent<SpriteRenderer>().color.g, this.niddlecast.GetComponent<SpriteRenderer>().color.b, 0.5f);
        }
    }
}
