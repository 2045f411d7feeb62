using UnityEngine;

/// <summary>
/// Để giữ đối tượng của một lớp không bị thay đổi trên dữ liệu, sử dụng cơ chế Singleton
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T :SingletonBehaviour<T>, new() 
{
	/// <summary>
	/// Holds the first instance, kept across scene loads; later copies destroy their whole
	/// GameObject.
	/// </summary>
	public static T shared = null;

	void Awake()
	{
		if(shared == null)
		{
			//If I am the first instance, make me the Singleton
			shared = (T)this;
			DontDestroyOnLoad(gameObject);		
		}else{
			//Destroy other instances that are not the Singleton
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	public static T Shared () 
	{
		return shared;
	}        	
}
