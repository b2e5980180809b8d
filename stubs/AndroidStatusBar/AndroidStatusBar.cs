// Stand-in for the AndroidStatusBar plug-in: keeps the status bar's state; there is no device to show it on.
public static class AndroidStatusBar
{
    public enum States { Unknown, Visible, VisibleOverContent, TranslucentOverContent, Hidden }

    public static bool dimmed { get; set; }
    static States s_State = States.Visible;
    public static States statusBarState
    {
        get => s_State;
        set { s_State = value; UnityEngine.StubEngine.Report("[StatusBar] " + value); }
    }
}
