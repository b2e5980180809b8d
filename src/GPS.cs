/// <summary>
/// 定位; the short-video managers hold a field of this type and read nothing from it.
/// </summary>
public class GPS
{
}
