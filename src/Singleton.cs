/// <summary>
/// Để giữ đối tượng của một lớp không bị thay đổi trên dữ liệu, sử dụng cơ chế Singleton
/// </summary>
public class Singleton<T> where T :Singleton<T>, new() 
{
    private static T shared =null;

    /// <summary>
    /// Lazily creates one shared instance on first call; not synchronized across threads.
    /// </summary>
    public static T Shared () 
	{
        if (null == shared)
        {
		    shared =new T();
        }

        return shared;
	}        
}
