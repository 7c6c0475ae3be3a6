/*
 * Plain data for one song entry, held as four public strings with no behaviour of its own.
 */
using UnityEngine;

public class info : MonoBehaviour
{
    public string songname;
    public string artistname;
    public string songpath;
    public string notepath;
}
