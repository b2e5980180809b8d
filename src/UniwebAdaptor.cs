/*
 * On Start it logs the screen size, and for exactly 1440×2560 or 1080×2160 it moves rt to a fixed
 * vertical offset; other sizes keep their layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class UniwebAdaptor : MonoBehaviour
{
    public RectTransform rt;

    public Slider slider;
    public Text text;

    private void Start()
    {
        Msg.Log(Screen.width+" "+Screen.height);

        if (Screen.width == 1440 && Screen.height == 2560)
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -100.6f);
        }
        else if (Screen.width== 1080 && Screen.height == 2160)
        {
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, -90.6f); 
        }
    }
}
