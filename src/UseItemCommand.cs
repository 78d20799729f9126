/*
 * Commands that spend the runner's equipped accessory or accessory pickup.
 * UseItemCommand.StartCommand finds the runner on the subject and picks the accessory. If that
 * accessory is a power-up whose effect can apply, it sends the power-up's event and lowers the
 * quantity by one; every branch sets IsComplete before StartCommand returns. UseSupportCommand
 * runs that logic first, then, when a power-up was found, starts a coroutine on the runner that
 * loads a prefab and spawns it near the player for a limited time.
 */
using System;
using UnityEngine;

/// <summary>
/// Uses the item that the or player has equipped
/// </summary>
public class UseItemCommand : AccessoryCommand 
{
    /// <summary>
    /// True only when this start actually spent one unit; every start clears it first.
    /// </summary>
    protected bool m_itemUsed;
	
	public UseItemCommand()
	{
	}

    /// <summary>
    /// Runner found on the subject at start; EndCommand clears it.
    /// </summary>
    protected Controller_Runner Player
    {
        get; set;
    }

    /// <summary>
    /// Power-up of the chosen accessory, or null when there is no accessory or its desc is not a
    /// PowerUpDesc; subclasses read it after base.StartCommand.
    /// </summary>
    protected PowerUpDesc PowerUpDesc
    {
        get; set;
    }

    public override void StartCommand(GameObject subject)
    {
        base.StartCommand(subject);

        // Cleared before any check, so a command that exits early reports no item used.
        m_itemUsed = false;

        if(Subject != null)
        {
            Player = Subject.GetComponent<Controller_Runner>();

            if(Player != null)
            {
                Accessory accessory = null;
                // UseAccessoryPickup chooses the pickup slot over the equipped accessory.
                if(UseAccessoryPickup)
                {
                    accessory = Player.CurrentAccessoryPickup;
                }
                else
                {
                    accessory = Player.CurrentAccessory;
                }

                // A runner with no current accessory (or pickup) leaves PowerUpDesc null and
                // completes below.
                PowerUpDesc = accessory != null ? accessory.AccessoryDesc as PowerUpDesc : null;

                if(PowerUpDesc != null)
                {
                    // can't heal exit, immediately move to complete state
                    if(PowerUpDesc.EventToSend == "UsedHealthPack" && Player.HitPoints == Player.MaxHitPoints)
                    {
                        // A health pack at full hit points is not spent: no event is sent and the
                        // quantity is unchanged.
                        IsComplete = true;
                    }
                    else if((PowerUpDesc.EventToSend == "UsedAdrenaline" && Player.GetComponent<StatusEffect_Adrenaline>()) ||
                            (PowerUpDesc.EventToSend == "InfectedBlood" && Player.GetComponent<StatusEffect_InfectedBlood>()) || 
                            (PowerUpDesc.EventToSend == "SurvivorRage" && Player.GetComponent<StatusEffect_SurvivorRage>()) ||
                            (PowerUpDesc.EventToSend == "Shockwave" && Player.GetComponent<StatusEffect_Shockwave>()) ||
                            (PowerUpDesc.EventToSend == "SniperSupport" && Player.GetComponent<StatusEffect_SniperSupport>()))
                    {
                        // The matching status effect is already on the runner, so nothing is
                        // spent; e.g. Adrenaline while StatusEffect_Adrenaline is attached
                        // completes with no event and no quantity change.
                        IsComplete = true;
                    }
                    // otherwise, we are using the item
                    else
                    {
                        // The event goes out before the quantity drops; a name that fails to parse
                        // is only logged, so the unit is still spent.
                        SendUseItemEvent();
						
						accessory.m_quantity--;
						
						// When a pickup's quantity reaches zero, e.g. 1 dropping to 0, its display
						// is hidden and the runner looks for a new pickup; equipped accessories
						// get no such step.
						if(UseAccessoryPickup && Player.CurrentAccessoryPickup.m_quantity <= 0)
						{ 
							SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.HideAccessoryPickup, null);
							Player.FindNewAccessoryPickup();						
						}
						
                        m_itemUsed = true;
                        IsComplete = true;
                    }
                }
                else
                {
                    // item wasn't powerup (maybe weapon?), set complete
                    IsComplete = true;
                }
            }
            else
            {
                // not assigned to runner, set complete
                IsComplete = true;
            }
        }
        else
        {
            // have no subject, set as complete
            IsComplete = true;
        }
    }

    /// <summary>
    /// Drops the runner and power-up references held since StartCommand, then lets the base end the
    /// command.
    /// </summary>
    public override void EndCommand()
    {
        Player = null;
        PowerUpDesc = null;

        base.EndCommand();
    }

    /// <summary>
    /// Maps EventToSend to a GameEventType member by name, ignoring case. A null or unmatched name
    /// throws in Enum.Parse, and the catch logs that exception instead of letting it propagate.
    /// </summary>
    protected void SendUseItemEvent()
    {
        if(PowerUpDesc != null)
        {
            try
            {
                GameEventType powerupEvent = (GameEventType)Enum.Parse(typeof(GameEventType), PowerUpDesc.EventToSend, true);
                SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(powerupEvent, null);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
/// <summary>
/// Uses the item that the or player has equipped
/// </summary>
public class UseSupportCommand : UseItemCommand 
{    
    [ResourcePathString(typeof(GameObject))]
    public string m_prefabPath;
    public Vector3 m_spawnOffset;
    public float m_duration = 7f;

	
	public UseSupportCommand()
	{
	}

    /// <summary>
    /// The base start runs first and already sets IsComplete and PowerUpDesc; the runner is then
    /// looked up again to decide on spawning.
    /// </summary>
    public override void StartCommand(GameObject subject)
    {
        base.StartCommand(subject);

        m_itemUsed = false;

        if(Subject != null)
        {
            Player = Subject.GetComponent<Controller_Runner>();

            if(Player != null)
            {
                // PowerUpDesc is set whenever the accessory is a power-up, including the cases
                // where the base completed without spending a unit, so the spawn depends only on
                // it and the path.
                if(PowerUpDesc != null && m_prefabPath != null)
                {
                    // The coroutine runs on the runner's component, so its lifetime follows the
                    // runner rather than this command.
                    Player.StartCoroutine(SpawnSupport());
                }
                else
                {
                    // item wasn't powerup (maybe weapon?), set complete
                    IsComplete = true;
                }
            }
            else
            {
                // not assigned to runner, set complete
                IsComplete = true;
            }
        }
        else
        {
            // have no subject, set as complete
            IsComplete = true;
        }
    }

    /// <summary>
    /// Loads the prefab asynchronously and waits for the request. It then places one instance at
    /// the game's player position plus m_spawnOffset and destroys it after m_duration seconds (7 by
    /// default). A path that loads nothing spawns nothing.
    /// </summary>
    public System.Collections.IEnumerator SpawnSupport()
    {
        ResourceRequest request = Resources.LoadAsync(m_prefabPath, typeof(GameObject));

        yield return request;

        var resource = request.asset;
        if (resource != null)
        {
            // The load asked for a GameObject, so this cast matches the loaded asset.
            var obj = UnityEngine.Object.Instantiate(resource) as GameObject;
            obj.transform.position = Game.Instance().Player.transform.position + m_spawnOffset;
            UnityEngine.Object.Destroy(obj, m_duration);
        }
    }
}
