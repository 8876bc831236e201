/// <summary>
/// One lazily made instance of T; managers derive from it so that T.Instance works too.
/// </summary>
public class Singleton<T> where T : class, new()
{
    static T s_Instance;

    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new T();
            }
            return s_Instance;
        }
    }
}

public enum EMessageType
{
    MESSAGE_OK,
    MESSAGE_YESNO,
}
