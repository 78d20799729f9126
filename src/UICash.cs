/*
 * Counts cash in survival mode. Earned-cash game events add to a pending amount, and Update then
 * moves it one unit at a time into the total, redrawing both labels on each step. The total starts
 * from the game's picked-up cash, and outside survival mode the component disables itself. Every
 * change to the pending label restarts a pop-in tween of scale and a random tilt.
 */
using UnityEngine;
using System.Globalization;
using System;
using Rust.UI;

public class UICash : MonoBehaviour
{
    [SerializeField]
    private UILabel                 m_earnedCashLabel;
    
    [SerializeField]
    private UILabel                 m_totalCashLabel;
    
    private int                     m_earnedCash            = 0;
    private int                     m_totalCash             = 0;
    
    private float                   m_timer;
    
    [SerializeField]
    private float                   m_rotationMax           = 10.0f;
    
    [SerializeField]
    private float                   m_minScale              = 0.5f;
    
    [SerializeField]
    private float                   m_maxScale              = 1.0f;
    
    [SerializeField]
    private float                   m_animationTime         = 0.5f;
    
    [SerializeField]
    private float                   m_displayTime           = 1.0f;
    
    [SerializeField]
    private float                   m_tickDelay             = 0.5f;
    
    [SerializeField]
    private GoEaseType              m_easeType              = GoEaseType.ElasticOut;

	// Use this for initialization
	void Start ()
	{
        if (Game.Instance().SurvivalMode)
        {
            m_totalCash = Game.Instance().CashPickedUp;
            SetEarnedCashValue();
            SetTotalCashValue();
        }
        else
        {
            enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Game.Instance().SurvivalMode)
        {
            // A new event sets the timer to the display time, and each step then resets it to the
            // tick delay. For example, 3 earned with a 1 s display and a 0.5 s delay moves the
            // last unit about 2 s after the event. At zero pending cash the timer is left as it is
            // and no more steps run.
            if (m_earnedCash > 0 && m_timer > 0.0f)
            {
                m_timer -= Time.deltaTime;
                if (m_timer <= 0.0f)
                {
                    --m_earnedCash;
                    ++m_totalCash;
                    m_timer = m_tickDelay;
                    SetEarnedCashValue();
                    SetTotalCashValue();
                }
            }
        }
	}    
    
    private void OnEnable()
    {
        if (Game.Instance().SurvivalMode)
        {
            if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
            {
                // Removing the handler first keeps a repeated enable from subscribing it twice.
                SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= new System.Action<GameEvent>(HandleEvents);
                SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += new System.Action<GameEvent>(HandleEvents);
            }
        }
    }

    private void OnDisable()
    {
        if (Game.Instance().SurvivalMode)
        {
            if (SingletonMonoBehaviour<GameEventManager>.Instance != null)
            {
                SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= new System.Action<GameEvent>(HandleEvents);
            }
        }
    }
    
    private void HandleEvents(GameEvent gameEvent)
    {
        switch(gameEvent.EventType)
        {
            case GameEventType.EarnedCash:
            {
                // Event data is converted to an int and added to any amount still pending, so
                // quick rewards build up.
                var earnedCash = System.Convert.ToInt32(gameEvent.Data);
                m_earnedCash += earnedCash;
                m_timer = m_displayTime;
                SetEarnedCashValue();
            }
                break;
        }
    }    
    
    private void SetEarnedCashValue()
    {
        // Zero pending cash shows an empty label rather than a zero amount.
        string cashAmount = m_earnedCash == 0 ? string.Empty : IntToCash(m_earnedCash);
        m_earnedCashLabel.Text = cashAmount;
        AnimateEarnedCash();
    }

    private void SetTotalCashValue()
    {
        string cashAmount = IntToCash(m_totalCash);
        m_totalCashLabel.Text = cashAmount;
    }

    private string IntToCash(int amount)
    {
        // Formats whole dollars in US style whatever the device culture, so 1234 becomes "$1,234".
        return amount.ToString("C0", CultureInfo.CreateSpecificCulture("en-US"));
    }
    
    private void AnimateEarnedCash()
    {
        // Stopping the running tween first lets each update restart from the minimum scale instead
        // of stacking tweens.
        KillTweens();
        
        RectTransform rect = m_earnedCashLabel.GetComponent<RectTransform>();
        if (rect != null)
        {
            rect.localScale = new Vector3(m_minScale, m_minScale, 1.0f);
            // The tilt is picked fresh each time, within plus or minus m_rotationMax around the z
            // axis.
            float rot = UnityEngine.Random.Range(-m_rotationMax, m_rotationMax);
            GoTweenConfig tweenConfig = new GoTweenConfig();
            tweenConfig.scale(new Vector3(m_maxScale, m_maxScale, 1.0f), false);
            tweenConfig.rotation(new Vector3(0.0f, 0.0f, rot), false);
            tweenConfig.setEaseType(m_easeType);
        
            Go.to(rect, m_animationTime, tweenConfig);
        }
    }
    
    private void KillTweens()
    {
        RectTransform rect = m_earnedCashLabel.GetComponent<RectTransform>();
        if (rect != null)
        {
            Go.killAllTweensWithTarget(rect);
        }
    }
}
