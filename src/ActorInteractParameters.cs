/*
 * Holds serializable data for one actor interaction: a target object and position, plus resource
 * paths for three animations, and exposes the target's IActor component on request.
 */
using System;
using UnityEngine;

[Serializable]
public class ActorInteractParameters
{

    public ActorInteractParameters()
    {
    }

    #region Properties

    public IActor Target
    {
        get
        {
            if (TargetGameObject != null)
            {
                // Looked up on every read, not cached; null when the object has no IActor
                // component.
                return (TargetGameObject.GetComponent(typeof(IActor)) as IActor);
            }

            return null;
        }
    }

    #endregion Properties

    #region Fields

	public GameObject TargetGameObject;
	public Vector3 TargetPosition = -Vector3.one;

	[ResourcePathString]
	public string ActorInteractAnimation;

	[ResourcePathString]
	public string TargetInteractAnimation;

	[ResourcePathString]
	public string TargetDisconnectAnimation;

    #endregion Fields
}
