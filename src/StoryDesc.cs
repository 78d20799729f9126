/*
 * These assets list story books, each with a label, a required scene and chapters that each give a
 * label and a scene name.
 */
using System;
using UnityEngine;
[CreateAssetMenu(menuName="Desc/Story")]
public class StoryDesc : Desc
{
	public StoryDescBook[] m_books;
}
[Serializable]
public class StoryDescBook
{
	public string Label;
	public string RequiredScene;
	public StoryDescChapter[] Chapters;
}
[Serializable]
public class StoryDescChapter
{
	public string Label;
	public string SceneName;
}
