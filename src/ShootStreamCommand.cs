/*
 * Behaves like ShootCommand: each override only calls its base method, and the private OnInput
 * handler has an empty body.
 */
using UnityEngine;

public class ShootStreamCommand : ShootCommand
{

    public ShootStreamCommand()
    {

    }

    public override void StartCommand(GameObject subject)
    {
        base.StartCommand(subject);


    }

    public override void UpdateCommand()
    {
        base.UpdateCommand();
    }

    public override void EndCommand()
    {
        base.EndCommand();
    }

    private void OnInput(InputMessage message)
    {
    }

}
