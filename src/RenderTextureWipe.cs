/*
 * Drives the "_Paint" float on this renderer's material from 0 up to 1 by a fixed step each frame,
 * then holds it at 1.
 */
using UnityEngine;

public class RenderTextureWipe : MonoBehaviour 
{
	private Material m_wipeMaterial;
	public float m_wipePercentPerFrame = .01f;

	private float m_currentWipePercent;

	// Use this for initialization
	void Start () {
		m_wipeMaterial = GetComponent<Renderer>().material;
	}
	
	// Update is called once per frame
	void Update () {

		if(m_currentWipePercent < 1)
		{
			m_wipeMaterial.SetFloat("_Paint", m_currentWipePercent);
			// The step is per frame, not per second: at .01 the wipe takes about 100 frames
			// whatever the frame rate.
			m_currentWipePercent += m_wipePercentPerFrame;
		}
		else
		{
			m_wipeMaterial.SetFloat("_Paint", 1);
		}
	}
}
