namespace RENVARIX.UI
{
    /// <summary>
    /// Why the loading overlay is shown; UILoadingPanel picks its picture by it.
    /// </summary>
    public enum LoadingPanelType
    {
        EnterScene,
        SwitchVideo,
        VideoBuffering
    }
}
