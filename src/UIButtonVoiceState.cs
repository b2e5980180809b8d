/*
 * ShowTrue(true) shows the second state object and hides the first, and false does the reverse;
 * the array needs at least two entries.
 */
using UnityEngine;

public class UIButtonVoiceState : MonoBehaviour
{
    public GameObject[] stateObj;

    public void ShowTrue(bool t)
    {
        stateObj[0].SetActive(!t);
        stateObj[1].SetActive(t);
    }
}
