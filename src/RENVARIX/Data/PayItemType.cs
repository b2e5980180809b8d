namespace RENVARIX.Data
{
    /// <summary>
    /// 付费项目类型. The numbers are the goods_type codes (1 video, 2 voice).
    /// </summary>
    public enum PayItemType
    {
        Voice = 2,
        Video = 1
    }
}
