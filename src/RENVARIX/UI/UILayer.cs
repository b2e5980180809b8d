namespace RENVARIX.UI
{
    /// <summary>
    /// UI 层级: the canvas root's children carry these names; a higher layer draws on top.
    /// </summary>
    public enum UILayer
    {
        Layer1 = 1,
        Layer2,
        Layer3,
        Layer4,
        Layer5,
        Layer6
    }
}
