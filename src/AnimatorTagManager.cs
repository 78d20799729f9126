/*
 * Holds a case-insensitive set of tags that callers submit through SetTags during a frame.
 * LateUpdate moves the pending tags into the active set, so IsTagSet reports only what was
 * submitted in the most recent frame. A frame with no submissions clears every tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimatorTagManager : MonoBehaviour
{
    HashSet<string> Tags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
    HashSet<string> PendingTags = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    public bool IsTagSet(string tag)
    {
        return Tags.Contains(tag);
    }

    public void SetTags(string[] tags)
    {
        if (tags != null)
        {
            for (int i = 0; i < tags.Length; i++)
            {
                string tag = tags[i];
                if (!string.IsNullOrEmpty(tag))
                    PendingTags.Add(tag);
            }
        }
    }

    /// <summary>
    /// A tag that is not submitted again during a frame is dropped here, so a tag stays set only
    /// while something keeps resubmitting it.
    /// </summary>
    void LateUpdate()
    {
        if (PendingTags.Count > 0)
        {
            Tags = new HashSet<string>(PendingTags, StringComparer.OrdinalIgnoreCase);
            PendingTags.Clear();
        }
        else
        {
            Tags.Clear();
        }
    }
}
