using UnityEngine;

/// <summary>
/// Any enemy that enters this trigger is told it is blocked by the fence.
/// </summary>
public class BlockingTriggerFence : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		Controller_Enemy eC = other.GetComponent<Controller_Enemy>();
		if (eC != null)
		{
			eC.BlockedByFence();
		}
	}
}
