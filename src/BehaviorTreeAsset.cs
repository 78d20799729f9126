/*
 * ScriptableObject that stores a behavior tree's node data, sanitizes those nodes once when
 * enabled, and hands out the data and itself through IGraphData.
 */
using UnityEngine;

[CreateAssetMenu(menuName="Behavior Tree")]
public class BehaviorTreeAsset : ScriptableObject, IGraphData
{
    public BehaviorTreeData BehaviorTreeData = new BehaviorTreeData();
    /// <summary>
    /// Stops repeated sanitizing when OnEnable fires again on the same instance.
    /// </summary>
    private bool dataIsClean = false;

    void OnEnable()
    {
        if (!dataIsClean)
        {
            BehaviorTreeData.SanitizeNodes();
            dataIsClean = true;
        }
    }

    public GraphData GetGraphData()
    {
        return BehaviorTreeData;
    }

    public Object GetGraphOwner()
    {
        return this;
    }
}
