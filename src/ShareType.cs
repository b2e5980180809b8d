/// <summary>
/// 分享方式; the name goes to the host.
/// </summary>
public enum ShareType
{
    wxSSShare,
    wxSTShare,
    qqShare,
    wbShare
}
