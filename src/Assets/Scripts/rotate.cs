/*
 * Spins its object about z by speed degrees per second each frame. setangle resets the turn and
 * then sets an absolute angle.
 */
using UnityEngine;

public class rotate : MonoBehaviour
{
    public float speed;

    void Update()
    {
        this.transform.Rotate(0, 0, this.speed * Time.deltaTime);
    }

    public void setangle(float a)
    {
        this.transform.rotation = new Quaternion(0, 0, 0, 0);
        this.transform.Rotate(0, 0, a);
    }
}
