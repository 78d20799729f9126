/*
 * Sends an enemy that enters the trigger into EnemyState_Interact with this trigger's Parameters.
 * If RequiredActorGameObject is set, only that object's IActor is accepted. Otherwise any IActor
 * whose GameObject has a Controller_Enemy qualifies.
 */
using UnityEngine;



public class EnemyInteractTrigger : Trigger_Base
{
    public GameObject RequiredActorGameObject;
    public ActorInteractParameters Parameters;

    private IActor RequiredActor;
    
    private void Awake()
    {
        if(RequiredActorGameObject)
        {
            // Stays null if the object has no IActor, and the trigger then accepts any actor.
            RequiredActor = RequiredActorGameObject.GetComponent(typeof(IActor)) as IActor;
        }
    }

    public override void OtherEnter( Collider Other )
    {
        if( Triggered )
        {
            return;
        }

        // get the actor component
        IActor interactingActor = Other.GetComponent(typeof(IActor)) as IActor;
        if(interactingActor == null)
        {
            return;
        }

        // make sure this is the right actor
        if(RequiredActor == interactingActor || (RequiredActor == null && interactingActor != null))
        {
            // tell the enemy to respond
            Controller_Enemy enemyController = interactingActor.GameObject.GetComponent<Controller_Enemy>();
            if(enemyController == null)
            {
                return;
            }

            // Assigned before NextState because EnemyState_Interact reads InteractParameters when
            // it starts.
            enemyController.InteractParameters = Parameters;
            enemyController.NextState = new EnemyState_Interact();
        }
    }
}
