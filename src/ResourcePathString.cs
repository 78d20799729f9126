/*
 * Property attribute marking string fields that hold Resources paths, optionally with a base type.
 */
using UnityEngine;

public class ResourcePathString : PropertyAttribute
{
	public ResourcePathString()
	{
	}

	public ResourcePathString(System.Type baseType)
	{
		BaseType = baseType;
	}

	//-------------------------------------------------------------------------------------------------
	public System.Type BaseType { get; private set; }
}
