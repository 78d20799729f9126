/*
 * Empty marker attribute for fields, adding no data or behaviour.
 */
using UnityEngine;

public class CheckboxFlagsAttribute : PropertyAttribute
{
}
