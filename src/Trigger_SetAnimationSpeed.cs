/*
 * Sets the playback speed of the first entering collider's Animator and then removes itself. Later
 * colliders are unaffected, even when the first one had no Animator.
 */
using UnityEngine;

public class Trigger_SetAnimationSpeed : Trigger_Base {

       public float m_animationSpeed = 1;
       private Animator	m_thisAnimator = null;
       
       public override void OtherEnter(Collider other) 
        {
            m_thisAnimator = other.transform.GetComponent<Animator>(); 
            if (m_thisAnimator != null)
            {
                m_thisAnimator.speed = m_animationSpeed;
            }
            Destroy(this);
        }
}
