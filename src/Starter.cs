/*
 * Calls Game.Instance() once, from Unity's Start on this component's first enabled frame.
 */
using UnityEngine;

public class Starter : MonoBehaviour
{
	void Start() 	
	{
		Game.Instance();
	}
}
