/*
 * On each entry of a collider matching m_tagMask, or any collider if it is empty, sets
 * m_targetObject active or inactive. This happens at once, or after m_delay seconds.
 */
using UnityEngine;
using System.Collections;

public class Trigger_EnableObject : Trigger_Base
{
	public GameObject m_targetObject;
	public string m_tagMask;
	public float m_delay = 0f;
	public bool m_setEnabled = true;

	public override void OtherEnter(Collider Other)
	{
		if (m_tagMask.Length > 0 && m_tagMask != Other.tag)
		{
			return;	
		}
		
		if (m_targetObject != null)
		{
			if (m_delay <= 0f)
			{
				m_targetObject.SetActive(m_setEnabled);
			}
			else
			{
				StartCoroutine(EnableObject());
			}
		}
	}
	
	/// <summary>
	/// Each delayed entry starts its own coroutine, so repeated entries queue repeated SetActive
	/// calls.
	/// </summary>
	private IEnumerator EnableObject()
	{
		yield return new WaitForSeconds(m_delay);
		
		m_targetObject.SetActive(m_setEnabled);
	}
}
