using UnityEngine;

public class ScriptableSingleton<T> : ScriptableObject where T : ScriptableSingleton<T>
{
	static T cachedInstance;

	private static string FileName
	{
		get
		{
			return typeof(T).Name;
		}
	}

	private static string ResourcePath
	{
		get
		{
			return "DataTable/" + FileName;
		}
	}

	public static T Instance
	{
		get
		{
			// With nothing cached, the first access builds a default in-memory instance and runs
			// OnCreate once; Init is not called here.
			if (cachedInstance == null)
			{
				Debug.LogError("No instance of " + FileName + " found, using default values");
				cachedInstance = CreateInstance<T>();
				cachedInstance.OnCreate();
			}
			return cachedInstance;
		}
	}

	protected virtual void OnCreate()
	{

	}

	public virtual void Init()
	{

	}
}
