/*
 * Filters colliders entering this trigger by layer, tag and, optionally, the target itself, and
 * records the ones it accepts. It then sends named messages to target on each entry and exit, when
 * the first object arrives and when the last one leaves. The contains list links the two
 * callbacks, so an exit is only acted on for an object that entry recorded.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("Prototyping/Triggers/EventTrigger")]
public class EventTrigger : MonoBehaviour
{
    /// <summary>
    /// A value of -1 sets every bit, which OnTriggerEnter treats as no layer filtering; otherwise
    /// layer 8, for example, passes only if bit 1 &lt;&lt; 8 = 256 is set.
    /// </summary>
    public LayerMask layerMask = (LayerMask)(-1);
    public string tagMask;
    public GameObject target;
    
    public string firstIn;
    public string     lastOut;

    public string enter;
    public string exit;

    public bool oneShot;
    public bool activatedByTarget;

    /// <summary>
    /// An object is added once per accepted enter, so an object with two colliders needs two exits
    /// before lastOut fires.
    /// </summary>
    private List<GameObject> contains = new List<GameObject>();

    public void OnTriggerEnter(Collider other)
    {
        if ( ( layerMask.value != -1 ) &&
             ( ( layerMask.value & ( 1 << other.gameObject.layer ) ) == 0 ) )
        {
            return;
        }

        if ( ( tagMask.Length > 0 ) && ( tagMask != other.tag ) )
        {
            return;
        }

        if ( ( activatedByTarget == true ) && ( other.gameObject != target ) )
        {
            return;
        }

        contains.Add( other.gameObject );

        if ( ( target != null ) && ( enter.Length > 0 ) )
        {
            target.SendMessage(enter);
        }

        if ( ( target != null ) && ( contains.Count == 1 ) && ( firstIn.Length > 0 ) )
        {
            target.SendMessage(firstIn);
        }

        if (oneShot)
        {
            Destroy(gameObject);
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if ( contains.Remove( other.gameObject ) == false )
        {
            return;
        }

        if ( ( target != null ) && ( exit.Length > 0 ) )
        {
            target.SendMessage(exit);
        }

        if ((target != null) && (contains.Count == 0) && (lastOut.Length > 0))
        {
            target.SendMessage(lastOut);
        }

        if (oneShot)
        {
            Destroy(gameObject);
        }
    }
}
