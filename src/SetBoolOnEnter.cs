/*
 * On entering its state, writes each listed name and bool to the animator's parameters. Null
 * entries and empty names are skipped, and a later entry with the same name wins.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetBoolOnEnter : StateMachineBehaviour {
    public List<StringBool> m_parameters = new List<StringBool>();

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < m_parameters.Count; i++)
        {
            StringBool sb = m_parameters[i];
            if (sb != null && !string.IsNullOrEmpty(sb.m_string))
            {
                animator.SetBool(sb.m_string, sb.m_bool);
            }
        }
    }
}
