/*
 * Runs a behavior tree for one pawn. On Awake it makes itself the pawn's controller and copies the
 * pawn's tree template into its own tree, if all are set. Each frame it then updates the tree with
 * that pawn, and it exposes the tree's data as graph data.
 */
using System;
using UnityEngine;

public class AIController : Controller, IGraphData
{
    public Pawn m_pawn;
    public BehaviorTree m_behaviorTree = new BehaviorTree();

    public GraphData GetGraphData()
    {
        return m_behaviorTree != null ? m_behaviorTree.Data : null;
    }

    public UnityEngine.Object GetGraphOwner()
    {
        return this;
    }

	private void Awake()
	{
        if (m_pawn != null)
        {
            m_pawn.Controller = this;

            if (m_behaviorTree != null && m_pawn.m_behaviorTreeTemplate != null)
            {
                m_behaviorTree.CopyDataFromAsset(m_pawn.m_behaviorTreeTemplate, false);
            }
        }
	}

	private void Update()
	{
        m_behaviorTree.Update(m_pawn);
	}
}
