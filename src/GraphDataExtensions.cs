/// <summary>
/// Deep-copies a graph into a fresh instance of the same graph type by calling CopyInto.
/// </summary>
public static class GraphDataExtensions
{
    public static T GetDeepCopy<T>(this T currentData) where T : GraphData, new()
    {
        T newCopy = new T();
        currentData.CopyInto(newCopy);
        return newCopy;
    }
}
