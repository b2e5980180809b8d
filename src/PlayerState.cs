/*
 * Keeps two direction flags on one scene instance and exposes them through static properties. Each
 * setter also plays a UI tween with the inverted value, and ForwardState also sets a text label to
 * one of two fixed strings.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerState : MonoBehaviour
{
    public UIPlayTween uptForwardPlay;
    public UIPlayTween uptForwardState;
    public Text txtForwardState;

    private static PlayerState instance;
    /// <summary>
    /// The static properties read instance, so they only work after this Awake has run.
    /// </summary>
    void Awake() { instance = this; }

    private bool forwardState=true;
    private bool forwardPlay = true;

    public static bool ForwardPlay
    {
        get
        {
            return instance.forwardPlay;
        }
        set
        {
            instance.forwardPlay = value;
            instance.uptForwardPlay.Play(!value);
        }
    }

    public static bool ForwardState
    {
        get
        {
            return instance.forwardState;
        }
        set
        {
            instance.forwardState = value;
            instance.uptForwardState.Play(!value);
            instance.txtForwardState.text = value ? "正向" : "反向";
        }
    }
}
