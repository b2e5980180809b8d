/// <summary>
/// Builds one T in the static constructor; Instance returns it.
/// </summary>
public class Singleton<T> where T : new()
{
    private static T _instance;

    public static T Instance => _instance;

    static Singleton()
    {
        _instance = new T();
    }

}
