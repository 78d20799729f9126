/*
 * Serializable wrapper exposing a public List under a shared non-generic base.
 */
using System.Collections.Generic;

[System.Serializable]
public abstract class SortableCollection
{
}

[System.Serializable]
public class SortableList<T> : SortableCollection
{
	public List<T> List = new List<T>();
}
