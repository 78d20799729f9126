/***************************************************
@trigger Destroy Object

@description 
	This trigger destroys and object (which can contain many children) this is from the 
	hierarchy
		
***************************************************/

using UnityEngine;

public class Trigger_DestroyObject : Trigger_Base
{
	[SerializeField]
	private GameObject m_objectToDestroy = null;
	
	public override void PlayerEnter()
	{
		if( m_objectToDestroy != null )
		{
			DoDestroy( m_objectToDestroy );
		}
		
		// Destroy Myself
		Object.Destroy(this, 2f);
	}
	
	protected void DoDestroy( GameObject ob )
	{
		// Chunks run their own destruction sequence instead of being destroyed at once.
		if (ob.GetComponent<EnvironmentBaseChunk>() != null)
		{
			ob.GetComponent<EnvironmentBaseChunk>().StartDestroy();
		}
		else
		{
			Object.Destroy( ob );
		}
	}
}
