using UnityEngine;

/// <summary>
/// Base of the data tables kept as assets under DataTable/: a ScriptableSingleton whose entries
/// each table holds in its own list, so each table says how many it has.
/// </summary>
public abstract class GenericData<T> : ScriptableSingleton<T> where T : GenericData<T>
{
	public abstract int Count { get; }
}
