/*
 * Swaps an Animator's controller for AnimatorOverrideControllers loaded from Resources without
 * restarting the animation. Parameter values and layer weights set through this class are
 * recorded, so that after a swap they are reapplied and each layer resumes its state at its
 * normalized time. A controller can be chosen by serialized name or by Resources path, and
 * controllers loaded through the cache are keyed by path. Values set directly on the Animator are
 * not recorded and do not survive a swap.
 */
using UnityEngine;


[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(IActor))]
public class AnimOverrideManager : MonoBehaviour
{
    [SerializeField] private NamedAnimatorOverride[] m_animatorOverrides = new NamedAnimatorOverride[ 0 ];
    private Animator m_animator = null;
    /// <summary>
    /// The flag is static, so it is shared by all instances; once the application starts quitting,
    /// every later swap is ignored.
    /// </summary>
    private static bool s_isApplicationQuitting;


    /// <summary>
    /// When true, the first request for a path loads the controller and stores it in m_cache.
    /// </summary>
    private bool m_useCache = true;
    private System.Collections.Generic.Dictionary<string, AnimatorOverrideController> m_cache = new System.Collections.Generic.Dictionary<string, AnimatorOverrideController>();
    private System.Collections.Generic.Dictionary<int, AnimSavedParameter> m_savedParameters = new System.Collections.Generic.Dictionary<int, AnimSavedParameter>();

    /// <summary>
    /// Maps a layer index to the last weight set through SetLayerWeight; it is replayed after every
    /// swap.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, float> m_layers = new System.Collections.Generic.Dictionary<int, float>();


    private void Awake()
    {
        if (m_animator == null)
        {
            m_animator = GetComponent<Animator>();
        }
    }

    public void SetLayerWeight(int Layer, float Value)
    {
        if (!m_layers.ContainsKey(Layer))
        {
            m_layers.Add(Layer, 0);
        }

        m_layers[Layer] = Value;

        m_animator.SetLayerWeight(Layer, Value);
    }

    public float GetLayerWeight(int Layer)
    {
        // The indexer throws KeyNotFoundException for any layer never set through SetLayerWeight.
        return m_layers[Layer];
    }

    public void SetAnimParameter<T>(int Hash, T Value)
    {
        if (!m_savedParameters.ContainsKey(Hash))
        {
            m_savedParameters.Add(Hash, new AnimSavedParameter());
        }
        m_savedParameters[Hash].Set(Value);

        // The value is recorded first and then pushed at once, so the Animator and the saved copy
        // agree.
        SetParameterOnAnimator(Hash);
    }

    public T GetAnimParameter<T>(int Hash)
    {
        if (!m_savedParameters.ContainsKey(Hash))
        {
            // An unknown hash returns default(T), for example 0 or false, rather than reading the
            // Animator.
            return default(T);
        }

        return m_savedParameters[Hash].Retrieve<T>();
    }

    private void SetParameterOnAnimator(int Hash)
    {
        if (m_animator == null)
        {
            m_animator = GetComponent<Animator>();
        }

        AnimSavedParameter param = m_savedParameters[Hash];

        if (param != null)
        {
            // Only int, bool and float parameters are written; a value of another type is recorded
            // but never reaches the Animator.
            if (param.Type == typeof(int))
            {
                m_animator.SetInteger(Hash, param.Retrieve<int>());
            }
            else if (param.Type == typeof(bool))
            {
                m_animator.SetBool(Hash, param.Retrieve<bool>());
            }
            else if (param.Type == typeof(float))
            {
                m_animator.SetFloat(Hash, param.Retrieve<float>());
            }
        }
    }

    public void CacheController(string LoadController)
    {
        AnimatorOverrideController overrideController = LoadControllerFromDisk(LoadController);

        if (overrideController == null)
        {
            return;
        }

        // A repeated path replaces the cached entry instead of throwing on a duplicate key.
        if (!IsLoaded(LoadController))
        {
            m_cache.Add(LoadController, overrideController);
        }
        else
        {
            m_cache[LoadController] = overrideController;
        }
    }

    private AnimatorOverrideController LoadControllerFromDisk(string LoadController)
    {
        Object loadedController = Resources.Load(LoadController, typeof(AnimatorOverrideController));
        // Resources.Load takes a path relative to a Resources folder, without the file extension.
        if (loadedController == null) //if no file is found
        {
            Debug.LogError("Couldn't find file named " + LoadController + ".overrideController in Disk."
                + "Did you place it in under a `Resources` Directory?");

            return null;
        }

        AnimatorOverrideController controller = loadedController as AnimatorOverrideController;

        return controller;
    }

    private bool IsLoaded(string LoadController)
    {
        return m_cache.ContainsKey(LoadController);
    }

    public void SetControllerFromName( string name )
    {
        for ( int nameIndex = 0; nameIndex < m_animatorOverrides.Length; nameIndex++ )
        {
            NamedAnimatorOverride namedOverride = m_animatorOverrides[ nameIndex ];
            // Every entry whose name matches is applied in array order, so with duplicate names
            // the last one wins.
            if ( namedOverride != null && namedOverride.m_name == name )
            {
                SetControllerFromPath( namedOverride.m_override );
            }
        }
    }

    public void SetControllerFromPath(string path)
    {
        if (s_isApplicationQuitting == true)
        {
            return;
        }

        if (m_animator == null)
        {
            m_animator = GetComponent<Animator>();
        }

        if (m_animator != null)
        {
            AnimatorOverrideController overrideController = null;
            // Only the first request for a path goes through the cache; after that the else branch
            // loads the controller from Resources again.
            if (m_useCache && !IsLoaded(path)) //if we hadn't cache this value yet
            {
                CacheController(path);
                m_cache.TryGetValue(path, out overrideController);
            }
            else
            {
                overrideController = LoadControllerFromDisk(path);
            }
            
            if (overrideController != null)
            {
                // Save our info
                AnimatorStateInfo[] stateInfo = new AnimatorStateInfo[ m_animator.layerCount ];
                for ( int layerIndex = 0; layerIndex < m_animator.layerCount; ++layerIndex )
                {
                    stateInfo[ layerIndex ] = m_animator.GetCurrentAnimatorStateInfo( layerIndex );
                }
                m_animator.runtimeAnimatorController = overrideController;
                // The recorded parameters and weights are replayed after the swap, because the new
                // controller starts from its own defaults.
                foreach (var item in m_savedParameters)
                {
                    SetParameterOnAnimator(item.Key);
                }

                foreach (var layer in m_layers)
                {
                    m_animator.SetLayerWeight(layer.Key, layer.Value);
                }

                // Restore our info
                for ( int layerIndex = 0; layerIndex < m_animator.layerCount && layerIndex < stateInfo.Length; ++layerIndex )
                {
                    // Resumes each layer at its saved normalized time; layers the old controller
                    // did not have are left in their default state.
                    m_animator.Play( stateInfo[ layerIndex ].fullPathHash, layerIndex, stateInfo[ layerIndex ].normalizedTime );
                }
            }
            else
            {
                Debug.LogError("Couldn't set controller to " + path);
            }
        }
    }

    private void OnApplicationQuit()
    {
        s_isApplicationQuitting = true;
    }
}
