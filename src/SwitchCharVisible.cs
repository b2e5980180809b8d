/*
 * Shows or hides every listed character renderer at once; passing true hides them all.
 */
using UnityEngine;

public class SwitchCharVisible : MonoBehaviour
{
    public Renderer[] charRen;
    public void SwitchCharacterVisible(bool hide)
    {
        for (int i = 0; i < charRen.Length; i++)
        {
            charRen[i].enabled = !hide;
        }        
    }
}
