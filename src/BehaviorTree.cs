/*
 * Holds a per-instance copy of tree data and ticks its root for a pawn on each Update. It records
 * when it last ticked, the root's last status, and the frame on which a new run began. Decorators
 * read that frame through LastActiveTickFrame.
 */
using UnityEngine;

[System.Serializable]
public class BehaviorTree
{
    public BehaviorTreeData Data;

    private float _lastTickTime;

    public void CopyDataFromAsset(BehaviorTreeAsset asset, bool forceCopy = false)
    {
        // Copies only when there is no data, the data has no nodes, or forceCopy is set, so
        // existing runtime node state is kept.
        if (asset != null && (Data == null || Data.Nodes.Count == 0 || forceCopy))
        {
            Data = asset.BehaviorTreeData.GetDeepCopy<BehaviorTreeData>();
        }
    }

    public void Update(Pawn pawn)
    {
        if (Data != null && Data.Root != null && pawn != null)
        {            
            BehaviorNode_Base.ETaskStatus stat = Data.Root.Tick(this, pawn);
            _lastTickTime = Time.time;

            // Updated only when the previous result was not Running, so it marks the first frame
            // of each new run.
            if (LastStatus != BehaviorNode_Base.ETaskStatus.Running)
            {
                LastActiveTickFrame = Time.frameCount;
            }
            LastStatus = stat;
        }
    }

    public float LastTickTime
    {
        get
        {
            return _lastTickTime;
        }
    }

    public int LastActiveTickFrame
    {
        get;
        private set;
    }

    public BehaviorNode_Base.ETaskStatus LastStatus { get; private set;}
}
