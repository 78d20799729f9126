/*
 * Turns on the assigned train spawner when an object with a Controller_Runner enters this trigger.
 */
using UnityEngine;

public class StartTrainTrigger : MonoBehaviour 
{
   private Controller_Runner m_player = null;

   public TrainSpawner  m_trainSpawner = null;

    void OnTriggerEnter(Collider other)
    {
        Controller_Runner player = other.GetComponent<Controller_Runner>();
        if( player != null )
        {
            m_trainSpawner.m_active = true;
        }
    }
}
