/*
 * On entering its state, writes each listed name and integer to the animator's parameters. Null
 * entries and empty names are skipped, and a later entry with the same name wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetIntOnEnter : StateMachineBehaviour {
    public List<StringInt> m_parameters = new List<StringInt>();

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < m_parameters.Count; i++)
        {
            StringInt sb = m_parameters[i];
            if (sb != null && !string.IsNullOrEmpty(sb.m_string))
            {
                animator.SetInteger(sb.m_string, sb.m_int);
            }
        }
    }
}
