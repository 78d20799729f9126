/*
 * Serializable graph note. ResizeForContents sets its width to eight units per character, but
 * never below the default node width.
 */
using System;
using UnityEngine;

[Serializable]
public class GraphComment
{
    public Vector2 Size;
    public string Comment = "Comment";
    public Color Color = Color.white;

    public void ResizeForContents()
    {
        Size.x = Mathf.Max(GraphNode.DefaultSize.x, 8 * Comment.Length);
    }
}
