/*
 * On start, fetches two text files from the config server. If the first response contains "true",
 * every object in controlObj is activated. The second response sets the static shopURL, which
 * other code can read. Each result is applied only when its callback runs, so shopURL keeps its
 * default until then.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class ConfigVisibleData{
    public bool visible;
}
public class ConfigVisibleFromServer : MonoBehaviour
{ 

    public GameObject[] controlObj;
    public const string ConfigURL = "https://www.config.example:8011/sconfig/V1.21/";
    public  static string shopURL = "https://h5.media.example/#/home";

    // Use this for initialization
    void Start()
    {
        WebRequestHelper.Get(ConfigURL + "ConfigVisibleData.txt", (b) =>  
        { 
            try
            {
                var str = b.downloadHandler.text;
                Debug.Log(str);
                // This is a substring test with no error check, so any body containing "true"
                // turns the objects on; nothing here ever hides them.
                if (str.Contains("true"))
                {
                    for (int i = 0; i < controlObj.Length; i++)
                    {
                        controlObj[i].gameObject.SetActive(true);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        });
        // Replaces the shop link with the raw response text. If the request fails or reading the
        // text throws, the built-in default stays.
        WebRequestHelper.Get(ConfigURL + "ShopUrl.txt", (b) =>
        {
            try
            {
                var str = b.downloadHandler.text;
                Debug.Log(str);
                if (!b.isNetworkError && !b.isHttpError)
                    shopURL = str;
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        });
    }
}
