/*
 * IDraw draws a styled GUI label in a Rect. IGraphData supplies GraphData and its owning Object.
 */
using UnityEngine;

public interface IDraw
{
	void GuiLabel(Rect r, string text, GUIStyle style);
}

public interface IGraphData
{
	GraphData GetGraphData();
	Object GetGraphOwner();
}
