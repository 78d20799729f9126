/*
 * Turns Unity animation events into C# events that weapon and state code subscribe to; for
 * example, the struggle state listens for StruggleAttack. Unity calls these methods by name from
 * animation clips, so renaming one breaks the clip events that use it. Handlers that take an
 * AnimationEvent pass it through IsValid first, and the parameterless handlers always raise their
 * event.
 */
using UnityEngine;

public class RunnerAnimEventManger : AnimEventManager
{
    /// <summary>
    /// These events carry no arguments. Subscribers add handlers with += and remove them with -=
    /// when done, as the struggle state does with StruggleAttack.
    /// </summary>
    public event System.Action SheathWeapon;
    public event System.Action SheathWeaponComplete;
    public event System.Action SheathMeleeWeapon;
    public event System.Action DrawWeapon;
    public event System.Action DrawWeaponComplete;
    public event System.Action OpenWeapon;
    public event System.Action CloseWeapon;
    public event System.Action ReloadWeapon;
    public event System.Action ReloadWeaponComplete;
    public event System.Action StruggleAttack;
    public event System.Action StruggleComplete;
    public event System.Action FireRangedWeapon;
    public event System.Action FireRangedWeaponComplete;
    public event System.Action TossGrenadeComplete;
    public event System.Action TossGrenade;
    public event System.Action CustomAnimationBegin;
    public event System.Action CustomAnimationComplete;
    public event System.Action DropAmmoDrum;

    /// <summary>
    /// The sentinel -1 serves as the default of LayerRequired.
    /// </summary>
    public const int ALL_LAYERS = -1;

    [HideInInspector]
    public int LayerRequired = ALL_LAYERS;

    /// <summary>
    /// Index of the player animator's last layer; for example, 2 for an animator with three layers.
    /// It needs Game.Instance().Player to be set.
    /// </summary>
    public static int CUSTOM_LAYER
    {
        get
        {
            return Game.Instance().Player.Animator.layerCount - 1;
        }
    }

    /// <summary>
    /// An event is rejected only when its object parameter is a GameObject with an
    /// AnimationEventInfo whose IsValid is false. A null event, a missing or non-GameObject
    /// parameter, or no such component all count as valid.
    /// </summary>
    public bool IsValid(AnimationEvent Event)
    {
        if (Event == null)
        {
            return true;
        }

        GameObject sender = Event.objectReferenceParameter as GameObject;
        if (sender == null)
        {
            return true;
        }

        AnimationEventInfo info = sender.GetComponent<AnimationEventInfo>();
        return info == null || info.IsValid;
    }

    /// <summary>
    /// This handler raises FireRangedWeapon, not a separate muzzle-flash event.
    /// </summary>
    public void PlayMuzzleFlash(AnimationEvent Event)
    {
        if (IsValid(Event) && FireRangedWeapon != null)
        {
            FireRangedWeapon();
        }
    }
	/// <summary>
	/// Each handler checks for subscribers first, because raising an event with none would throw.
	/// </summary>
	public void OnAnimEvent_DrawWeapon(AnimationEvent Event)
    {
        if (IsValid(Event) && DrawWeapon != null)
        {
            DrawWeapon();
        }
	}

    public void OnAnimEvent_DrawWeaponComplete(AnimationEvent Event)
    {
        if (IsValid(Event) && DrawWeaponComplete != null)
        {
            DrawWeaponComplete();
        }
    }

    public void OnAnimEvent_SheathWeapon(AnimationEvent Event)
    {
        if (IsValid(Event) && SheathWeapon != null)
        {
            SheathWeapon();
        }
    }

    public void OnAnimEvent_SheathMeleeWeapon(AnimationEvent Event)
    {
        if (IsValid(Event) && SheathMeleeWeapon != null)
        {
            SheathMeleeWeapon();
        }
    }

    /// <summary>
    /// Both the standing and the regular sheath completion raise SheathWeaponComplete.
    /// </summary>
    public void OnAnimEvent_SheathWeaponStandingComplete(AnimationEvent Event)
    {
        if (IsValid(Event) && SheathWeaponComplete != null)
        {
            SheathWeaponComplete();
        }
    }

    public void OnAnimEvent_SheathWeaponComplete(AnimationEvent Event)
    {
        if (IsValid(Event) && SheathWeaponComplete != null)
        {
            SheathWeaponComplete();
        }
    }

    /// <summary>
    /// This handler raises ReloadWeapon; ReloadWeaponComplete is raised by
    /// OnAnimEvent_ReloadSequenceComplete.
    /// </summary>
    public void OnAnimEvent_ReloadComplete(AnimationEvent Event)
    {
        if (IsValid(Event) && ReloadWeapon != null)
        {
            ReloadWeapon();
        }
    }

    public void OnAnimEvent_OpenWeapon(AnimationEvent Event)
    {
        if (IsValid(Event) && OpenWeapon != null)
        {
            OpenWeapon();
        }
    }

    public void OnAnimEvent_CloseWeapon(AnimationEvent Event)
    {
        if (IsValid(Event) && CloseWeapon != null)
        {
            CloseWeapon();
        }
    }

    public void OnAnimEvent_ReloadSequenceComplete(AnimationEvent Event)
    {
        if (IsValid(Event) && ReloadWeaponComplete != null)
        {
            ReloadWeaponComplete();
        }
    }

    /// <summary>
    /// The struggle and custom-animation handlers take no AnimationEvent and skip the validity
    /// check.
    /// </summary>
    public void OnAnimEvent_StruggleAttack()
    {
        if (StruggleAttack != null)
        {
            StruggleAttack();
        }
    }

    public void OnAnimEvent_StruggleSequenceComplete()
    {
        if (StruggleComplete != null)
        {
            StruggleComplete();
        }
    }

    public void OnAnimEvent_FireRangedWeaponComplete(AnimationEvent Event)
    {
        if (IsValid(Event) && FireRangedWeaponComplete != null)
        {
            FireRangedWeaponComplete();
        }
    }

    public void OnAnimEvent_StartCustomAnimation()
    {
        if (CustomAnimationBegin != null)
        {
            CustomAnimationBegin();
        }
    }

    public void OnAnimEvent_EndCustomAnimation()
    {
        if (CustomAnimationComplete != null)
        {
            CustomAnimationComplete();
        }
    }

    public void OnAnimEvent_TossGrenade(AnimationEvent Event)
    {
        if (IsValid(Event) && TossGrenade != null)
        {
            TossGrenade();
        }
    }

    public void OnAnimEvent_TossGrenadeComplete(AnimationEvent Event)
    {
        if (IsValid(Event) && TossGrenadeComplete != null)
        {
            TossGrenadeComplete();
        }
    }

    public void OnAnimEvent_DropAmmoDrum(AnimationEvent Event)
    {
        if (IsValid(Event) && DropAmmoDrum != null)
        {
            DropAmmoDrum();
        }
    }
	
	public void FinishedObstacle()
	{
	}
}
