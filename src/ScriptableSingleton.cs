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
			// With nothing cached, the first access loads the asset from ResourcePath; only when
			// there is none does it build a default in-memory instance and run OnCreate once. Init
			// is not called here.
			if (cachedInstance == null)
				cachedInstance = Resources.Load<T>(ResourcePath);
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
