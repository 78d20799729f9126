/*
 * Kills any enemy in this trigger with the Train death type, both on entry and on every physics
 * step it stays inside.
 */
using UnityEngine;

public class TrainKillTrigger : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
	{
		Controller_Enemy enemyC = other.GetComponent<Controller_Enemy>();
		if (enemyC != null)
		{
			enemyC.OnDeathTrigger(EDeathType.Train);
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		Controller_Enemy enemyC = other.GetComponent<Controller_Enemy>();
		if (enemyC != null)
		{
			enemyC.OnDeathTrigger(EDeathType.Train);
		}
	}
}
