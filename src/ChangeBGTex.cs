/*
 * Swaps the renderer's main texture for a random entry of bgTexs, waiting a random number of
 * seconds between minTime and maxTime before each swap.
 */
using System.Collections.Generic;

using UnityEngine;

public class ChangeBGTex : MonoBehaviour
{
    public List<Texture2D> bgTexs = new List<Texture2D>();

    private float t;
    public float minTime = 20;
    public float maxTime = 40;
    public float interval = 20;
 
    void Update()
    {

        if (Time.time > t + interval)
        {
            ChangeBG();
            t = Time.time;
            // The first swap waits the starting interval from time zero; only later gaps are drawn
            // at random.
            interval = Random.Range(minTime, maxTime);
            

        }
    }

    public void ChangeBG()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
        // chosen; an empty list has no valid index.
        GetComponent<Renderer>().material.mainTexture = bgTexs[Random.Range(0, bgTexs.Count)];

    }
}
