/*
 * Drives dismemberment for one body. Awake maps each BodyPartType to a pooled prefab path and
 * randomly chooses which cosmetic accessories to show. Each break hides the matching bone by
 * scaling it to zero, spawns blood effects from the ObjectPool and spawns a pooled BodyPart that
 * is flung away; m_bodyPartsLost lets each type break only once until ShowAll clears it. When a
 * piece reports its end, EndBreak moves any headwear or guaranteed parts that rode on a whole head
 * back onto this body, then recycles the piece. AccessoryPart records each part's home transform
 * so that this return is possible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rust.ObjectPooling;
using UnityEngine;

/// <summary>
/// A scene object with a draw weight. The weight is the number of times the object is entered into
/// the draw list, so weights 3 and 1 give chances of 3/4 and 1/4, and a weight of 0 is never drawn.
/// </summary>
[Serializable]
public class AccessoryPart
{
    public GameObject Part;

    public int Weight;

    // Where the part sat on its body before it flew off with a whole head.
    private Transform m_home;
    private Vector3 m_homePosition;
    private Quaternion m_homeRotation;

    /// <summary>
    /// Captures the current parent and local pose before reparenting, so ReturnFrom can restore the
    /// same local placement under the original parent.
    /// </summary>
    public void MoveTo(Transform head)
    {
        m_home = Part.transform.parent;
        m_homePosition = Part.transform.localPosition;
        m_homeRotation = Part.transform.localRotation;
        // Assigning transform.parent keeps the world pose, so the part stays where it was on
        // screen but now follows the flying head.
        Part.transform.parent = head;
    }

    /// <summary>
    /// Puts the part back where it sat, if it still rides on the given head.
    /// </summary>
    public void ReturnFrom(Transform head)
    {
        // EndBreak calls this for every listed part, so this check leaves alone the parts that
        // never moved onto this piece.
        if (Part.transform.parent == head)
        {
            Part.transform.parent = m_home;
            Part.transform.localPosition = m_homePosition;
            Part.transform.localRotation = m_homeRotation;
        }
    }
}

public class BodyPartManager : MonoBehaviour
{
    /// <summary>
    /// head1 to head3 are the three fragments of an exploded head and headWhole is the intact head;
    /// each of the eight values gets one prefab path in m_bodyPartPaths.
    /// </summary>
    public enum BodyPartType
    {
        head1,
        head2,
        head3,
        headWhole,
        armLeft,
        armRight,
        legLeft,
        legRight
    }

    /// <summary>
    /// Resource paths handed to ObjectPool.Spawn through m_bodyPartPaths.
    /// </summary>
    [ResourcePathString]
    [SerializeField]
    private string m_headPrefab1;

    [SerializeField]
    [ResourcePathString]
    private string m_headPrefab2;

    [ResourcePathString]
    [SerializeField]
    private string m_headPrefab3;

    [SerializeField]
    [ResourcePathString]
    private string m_headWholePrefab;

    [ResourcePathString]
    [SerializeField]
    private string m_armLeftPrefab;

    [SerializeField]
    [ResourcePathString]
    private string m_armRightPrefab;

    [ResourcePathString]
    [SerializeField]
    private string m_legLeftPrefab;

    [SerializeField]
    [ResourcePathString]
    private string m_legRightPrefab;

    /// <summary>
    /// Entries 0, 1 and 2 are the spawn points for head1, head2 and head3, so this list needs at
    /// least three entries. The limb socket lists below are read only at index 0.
    /// </summary>
    [SerializeField]
    private List<GameObject> m_headPrefabSockets;

    [SerializeField]
    private List<GameObject> m_armLeftLowerPrefabSockets;

    [SerializeField]
    private List<GameObject> m_armRightLowerPrefabSockets;

    [SerializeField]
    private List<GameObject> m_legLeftPrefabSockets;

    [SerializeField]
    private List<GameObject> m_legRightPrefabSockets;

    /// <summary>
    /// Bones hidden by scaling to zero and restored to scale one by ShowAll.
    /// </summary>
    [SerializeField]
    private Transform m_headBone;

    [SerializeField]
    private Transform m_armLeftBone;

    [SerializeField]
    private Transform m_armRightBone;

    [SerializeField]
    private Transform m_legLeftBone;

    [SerializeField]
    private Transform m_legRightBone;

    /// <summary>
    /// Spawn point for the whole head, and parent of head blood effects so they follow the head; it
    /// is also exposed through Head.
    /// </summary>
    [SerializeField]
    private Transform m_headSocket;

    [SerializeField]
    private Transform m_mouthSocket;

    [SerializeField]
    private Transform m_chestSocket;

    [ResourcePathString]
    [SerializeField]
    private string m_bloodHeadShotPrefab;

    [SerializeField]
    [ResourcePathString]
    private string m_bloodHeadShotExplodePrefab;

    [ResourcePathString]
    [SerializeField]
    private string m_bloodHitPrefab;

    [SerializeField]
    [ResourcePathString]
    private string m_bloodDrainPrefab;

    /// <summary>
    /// The four accessory groups are each drawn once in Awake. Only guaranteed parts and headwear
    /// are carried off with a whole head.
    /// </summary>
    [SerializeField]
    private List<AccessoryPart> m_guaranteedParts;

    [SerializeField]
    private List<AccessoryPart> m_headwear;

    [SerializeField]
    private List<AccessoryPart> m_accessories;

    [SerializeField]
    private List<AccessoryPart> m_gorePieces;

    private Dictionary<BodyPartType, string> m_bodyPartPaths = new Dictionary<BodyPartType, string>();

    /// <summary>
    /// Blood drains from PlayBloodOnDismember and PlayBloodParticles, which DisableAllBlood stops,
    /// recycles and clears.
    /// </summary>
    private List<ParticleSystem> m_particleSystems = new List<ParticleSystem>();

    /// <summary>
    /// Each part type breaks off at most once per body until ShowAll clears the list.
    /// </summary>
    private List<BodyPartType> m_bodyPartsLost = new List<BodyPartType>();

    public Transform Head
    {
        get
        {
            return m_headSocket;
        }
    }

    private void Awake()
    {
        // Dictionary.Add throws on a key that already exists, so the path map must be filled only
        // once per instance; Awake runs once per component.
        InitializePartPool();
        InitializeAccessories();
    }

    private void Update()
    {
    }

    private void InitializePartPool()
    {
        m_bodyPartPaths.Add(BodyPartType.head1, m_headPrefab1);
        m_bodyPartPaths.Add(BodyPartType.head2, m_headPrefab2);
        m_bodyPartPaths.Add(BodyPartType.head3, m_headPrefab3);
        m_bodyPartPaths.Add(BodyPartType.headWhole, m_headWholePrefab);
        m_bodyPartPaths.Add(BodyPartType.armLeft, m_armLeftPrefab);
        m_bodyPartPaths.Add(BodyPartType.armRight, m_armRightPrefab);
        m_bodyPartPaths.Add(BodyPartType.legLeft, m_legLeftPrefab);
        m_bodyPartPaths.Add(BodyPartType.legRight, m_legRightPrefab);
    }

    /// <summary>
    /// Each non-empty group is handled the same way: every member is hidden, then with the group's
    /// chance one member is drawn by weight and shown. The chances are 1 for guaranteed parts, 0.75
    /// for headwear, 0.667 for accessories and 0.33 for gore. Example: headwear A with weight 2 and
    /// B with weight 1 builds [A, A, B], and Range(0, 3) yields 0, 1 or 2, so A shows two thirds of
    /// the time the draw happens.
    /// </summary>
    private void InitializeAccessories()
    {
        //Allow for optional parts that contribute to the guaranteed list
        if (m_guaranteedParts.Count > 0)
        {
            foreach (AccessoryPart guaranteedPart in m_guaranteedParts)
            {
                guaranteedPart.Part.SetActive(false);
            }

            List<GameObject> guaranteedPartsToUse = new List<GameObject>();
            foreach (AccessoryPart guaranteedPart in m_guaranteedParts)
            {
                for (int i = 0; i < guaranteedPart.Weight; ++i)
                {
                    guaranteedPartsToUse.Add(guaranteedPart.Part);
                }
            }
            // The integer overload of Random.Range excludes its maximum, so the index always falls
            // inside the list.
            int randomChoice = UnityEngine.Random.Range(0, guaranteedPartsToUse.Count);
            guaranteedPartsToUse[randomChoice].SetActive(true);
        }

        //Allow for optional headwear
        if (m_headwear.Count > 0)
        {
            foreach (AccessoryPart headwear in m_headwear)
            {
                headwear.Part.SetActive(false);
            }

            // Random.value lies in [0, 1], so this passes about 75% of the time.
            bool doWeAddHeadwear = UnityEngine.Random.value < 0.75f;
            if (doWeAddHeadwear == true)
            {
                List<GameObject> headwearPartsToUse = new List<GameObject>();
                foreach (AccessoryPart headwear in m_headwear)
                {
                    for (int i = 0; i < headwear.Weight; ++i)
                    {
                        headwearPartsToUse.Add(headwear.Part);
                    }
                }
                int randomChoice = UnityEngine.Random.Range(0, headwearPartsToUse.Count);
                headwearPartsToUse[randomChoice].SetActive(true);
            }
        }

        //Allow for optional accessories
        if (m_accessories.Count > 0)
        {
            foreach (AccessoryPart accessories in m_accessories)
            {
                accessories.Part.SetActive(false);
            }

            // Passes about two times in three.
            bool doWeAddAccessories = UnityEngine.Random.value < 0.667f;
            if (doWeAddAccessories == true)
            {
                List<GameObject> accessoriesPartsToUse = new List<GameObject>();
                foreach (AccessoryPart accessories in m_accessories)
                {
                    for (int i = 0; i < accessories.Weight; ++i)
                    {
                        accessoriesPartsToUse.Add(accessories.Part);
                    }
                }
                int randomChoice = UnityEngine.Random.Range(0, accessoriesPartsToUse.Count);
                accessoriesPartsToUse[randomChoice].SetActive(true);
            }
        }

        //Allow for optional gore
        if (m_gorePieces.Count > 0)
        {
            foreach (AccessoryPart gore in m_gorePieces)
            {
                gore.Part.SetActive(false);
            }

            // Passes about one time in three.
            bool doWeAddGore = UnityEngine.Random.value < 0.33f;
            if (doWeAddGore == true)
            {
                List<GameObject> gorePartsToUse = new List<GameObject>();
                foreach (AccessoryPart gore in m_gorePieces)
                {
                    for (int i = 0; i < gore.Weight; ++i)
                    {
                        gorePartsToUse.Add(gore.Part);
                    }
                }
                int randomChoice = UnityEngine.Random.Range(0, gorePartsToUse.Count);
                gorePartsToUse[randomChoice].SetActive(true);
            }
        }
    }

    /// <summary>
    /// With a 15% chance, removes one arm at spawn time, each arm equally likely. It hides the
    /// bone, marks the arm lost so a later BreakOffPart on it returns null, and starts a tracked
    /// blood drain at that arm's first lower socket. No flying piece is spawned. Returns whether an
    /// arm was removed.
    /// </summary>
    public bool InitializeMissingBodyPart()
    {
        if (UnityEngine.Random.value < 0.15f)
        {
            float randomChoice = UnityEngine.Random.value;
            if (randomChoice < 0.5f)
            {
                TurnOffPartVisual(m_armRightBone);
                m_bodyPartsLost.Add(BodyPartType.armRight);
                PlayBloodParticles(m_bloodDrainPrefab, m_armRightLowerPrefabSockets[0].transform);
            }
            else
            {
                TurnOffPartVisual(m_armLeftBone);
                m_bodyPartsLost.Add(BodyPartType.armLeft);
                PlayBloodParticles(m_bloodDrainPrefab, m_armLeftLowerPrefabSockets[0].transform);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Every bone gets its full scale back whatever the argument is, and every part can break off
    /// again.
    /// </summary>
    public void ShowAll(bool visible)
    {
        m_bodyPartsLost.Clear();
        m_headBone.localScale = new Vector3(1f, 1f, 1f);
        m_armLeftBone.localScale = new Vector3(1f, 1f, 1f);
        m_armRightBone.localScale = new Vector3(1f, 1f, 1f);
        m_legLeftBone.localScale = new Vector3(1f, 1f, 1f);
        m_legRightBone.localScale = new Vector3(1f, 1f, 1f);
        m_mouthSocket.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// Picks either arm with even odds. If the chosen arm is already lost, the result is null; the
    /// other arm is not tried.
    /// </summary>
    public GameObject BreakOffRandomBodyPart(Vector3 direction, float magnitude)
    {
        float randomChoice = UnityEngine.Random.Range(0f, 1f);
        if (randomChoice < 0.5f)
        {
            return BreakOffPart(BodyPartType.armRight, direction, magnitude);
        }
        return BreakOffPart(BodyPartType.armLeft, direction, magnitude);
    }

    /// <summary>
    /// The head bone is hidden and the explosion blood is played before any fragment is spawned.
    /// Each fragment then passes through BreakOffPart, so a fragment already marked lost is
    /// skipped.
    /// </summary>
    public void BreakOffHeadParts(Vector3 direction, float magnitude)
    {
        TurnOffPartVisual(m_headBone);
        PlayBloodOnHead(m_bloodHeadShotExplodePrefab);
        BreakOffPart(BodyPartType.head1, direction, magnitude);
        BreakOffPart(BodyPartType.head2, direction, magnitude);
        BreakOffPart(BodyPartType.head3, direction, magnitude);
    }

    public void BreakOffHeadWhole(Vector3 direction, float magnitude)
    {
        // Returns without effect when the head has already gone, either whole or through the head3
        // fragment, which is the only fragment that hides the head bone.
        if (m_bodyPartsLost.Contains(BodyPartType.headWhole) || m_bodyPartsLost.Contains(BodyPartType.head3))
        {
            return;
        }
        // Marking all four head types stops a later BreakOffHeadParts from spawning fragments of
        // this head.
        m_bodyPartsLost.Add(BodyPartType.headWhole);
        m_bodyPartsLost.Add(BodyPartType.head1);
        m_bodyPartsLost.Add(BodyPartType.head2);
        m_bodyPartsLost.Add(BodyPartType.head3);
        // Spawned directly rather than through SpawnPart so the visible accessories can be moved
        // onto the head before BeginBreak launches it.
        GameObject wholeHead = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_bodyPartPaths[BodyPartType.headWhole], m_headSocket.position, m_headSocket.rotation);
        if (wholeHead != null)
        {
            foreach (AccessoryPart guaranteedPart in m_guaranteedParts)
            {
                // Only parts picked in InitializeAccessories are active, so only those travel with
                // the head.
                if (guaranteedPart.Part.activeSelf)
                {
                    guaranteedPart.MoveTo(wholeHead.transform);
                }
            }

            foreach (AccessoryPart headwear in m_headwear)
            {
                if (headwear.Part.activeSelf)
                {
                    headwear.MoveTo(wholeHead.transform);
                }
            }

            BeginBreak(wholeHead, direction, magnitude);
        }
        // The bone is hidden and the blood is played even when the pool returned no head.
        TurnOffPartVisual(m_headBone);
        PlayBloodOnHead(m_bloodHeadShotExplodePrefab);
    }

    /// <summary>
    /// Returns the flung piece, or null when the type is already lost or the pool gives nothing
    /// back. The type is recorded as lost before spawning, so a failed spawn still blocks later
    /// breaks of that type.
    /// </summary>
    public GameObject BreakOffPart(BodyPartType bodyPartType, Vector3 direction, float magnitude)
    {
        if (m_bodyPartsLost.Contains(bodyPartType))
        {
            return null;
        }
        m_bodyPartsLost.Add(bodyPartType);
        switch (bodyPartType)
        {
            case BodyPartType.head1:
                return SpawnPart(m_bodyPartPaths[BodyPartType.head1], m_headPrefabSockets[0], direction, magnitude);

            case BodyPartType.head2:
                return SpawnPart(m_bodyPartPaths[BodyPartType.head2], m_headPrefabSockets[1], direction, magnitude);

            case BodyPartType.head3:
                // Among the head fragments, only head3 hides the head bone.
                TurnOffPartVisual(m_headBone);
                return SpawnPart(m_bodyPartPaths[BodyPartType.head3], m_headPrefabSockets[2], direction, magnitude);

            case BodyPartType.headWhole:
                // This path spawns at the head bone rather than at the head socket and carries no
                // accessories, unlike BreakOffHeadWhole.
                return SpawnPart(m_bodyPartPaths[BodyPartType.headWhole], m_headBone.gameObject, direction, magnitude);

            case BodyPartType.armLeft:
                 TurnOffPartVisual(m_armLeftBone);
                PlayBloodOnDismember(m_armLeftLowerPrefabSockets[0]);
                return SpawnPart(m_bodyPartPaths[BodyPartType.armLeft], m_armLeftLowerPrefabSockets[0], direction, magnitude);

            case BodyPartType.armRight:
                TurnOffPartVisual(m_armRightBone);
                PlayBloodOnDismember(m_armRightLowerPrefabSockets[0]);
                return SpawnPart(m_bodyPartPaths[BodyPartType.armRight], m_armRightLowerPrefabSockets[0], direction, magnitude);

            case BodyPartType.legLeft:
                TurnOffPartVisual(m_legLeftBone);
                PlayBloodOnDismember(m_legLeftPrefabSockets[0]);
                return SpawnPart(m_bodyPartPaths[BodyPartType.legLeft], m_legLeftPrefabSockets[0], direction, magnitude);

            case BodyPartType.legRight:
                TurnOffPartVisual(m_legRightBone);
                PlayBloodOnDismember(m_legRightPrefabSockets[0]);
                return SpawnPart(m_bodyPartPaths[BodyPartType.legRight], m_legRightPrefabSockets[0], direction, magnitude);

            default:

                break;
        }

        return null;
    }

    /// <summary>
    /// A zero scale collapses the bone and every transform under it. A null bone is ignored.
    /// </summary>
    private void TurnOffPartVisual(Transform boneToHide = null)
    {
        if (boneToHide != null)
        {
            boneToHide.localScale = new Vector3(0f, 0f, 0f);
        }
    }

    private GameObject SpawnPart(string prefabPath, GameObject location, Vector3 direction, float magnitude)
    {
        // Uses the socket's world rotation as the spawn rotation.
        GameObject spawn = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(prefabPath, location.transform.position, location.transform.rotation);
        if (spawn != null)
        {
            BeginBreak(spawn, direction, magnitude);
        }
        return spawn;
    }

    private void BeginBreak(GameObject part, Vector3 direction, float magnitude)
    {
        // The piece is detached so it moves freely of any parent, and activated first because a
        // coroutine cannot start on an inactive object, while BreakOff starts one.
        part.transform.parent = null;
        part.SetActive(true);
        part.GetComponent<BodyPart>().BreakOff(direction, magnitude, new BreakAwayEndDelegate(this.EndBreak));
    }

    private void EndBreak(BodyPart part)
    {
        // Fires three seconds after the break and returns the part to the pool, without the
        // headwear and guaranteed parts that flew off on it: they go back to this body.
        foreach (AccessoryPart guaranteedPart in m_guaranteedParts)
        {
            // Accessories are returned before Recycle, so this body's own objects are off the
            // piece when it goes back to the pool.
            guaranteedPart.ReturnFrom(part.transform);
        }
        foreach (AccessoryPart headwear in m_headwear)
        {
            headwear.ReturnFrom(part.transform);
        }
        SingletonMonoBehaviour<ObjectPool>.Instance.Recycle(part.gameObject);
    }

    public void PlayBloodOnHead(string bloodVFX)
    {
        // The effect is parented to the head socket with a zero local pose so it follows the head.
        // A spawn without a ParticleSystem is left as spawned and never played.
        GameObject spawn = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(bloodVFX, m_headSocket.position, Quaternion.identity);
        if (spawn != null)
        {
            ParticleSystem psSpawn = spawn.GetComponent<ParticleSystem>();
            if (psSpawn != null)
            {
                spawn.gameObject.SetActive(true);
                spawn.transform.parent = this.m_headSocket;
                spawn.transform.localPosition = Vector3.zero;
                spawn.transform.localRotation = Quaternion.identity;
                psSpawn.Play();
            }
        }
    }

    public void PlayBloodOnBody(string bloodVFX)
    {
        // Same as PlayBloodOnHead, anchored on the chest socket.
        GameObject spawn = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(bloodVFX, m_chestSocket.position, Quaternion.identity);
        if (spawn != null)
        {
            ParticleSystem psSpawn = spawn.GetComponent<ParticleSystem>();
            if (psSpawn != null)
            {
                spawn.gameObject.SetActive(true);
                spawn.transform.parent = this.m_chestSocket;
                spawn.transform.localPosition = Vector3.zero;
                spawn.transform.localRotation = Quaternion.identity;
                psSpawn.Play();
            }
        }
    }

    /// <summary>
    /// Spawns a hit effect and a drain effect, both parented to the socket at zero local position.
    /// Only the drain is added to m_particleSystems, so DisableAllBlood stops drains but not hit
    /// effects.
    /// </summary>
    private void PlayBloodOnDismember(GameObject partSocket)
    {
        GameObject spawn = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_bloodHitPrefab, partSocket.transform.position, partSocket.transform.localRotation);
        if (spawn != null)
        {
            ParticleSystem psSpawn = spawn.GetComponent<ParticleSystem>();
            if (psSpawn != null)
            {
                spawn.gameObject.SetActive(true);
                spawn.transform.parent = partSocket.transform;
                spawn.transform.localPosition = Vector3.zero;
                psSpawn.Play();
            }
        }
        GameObject spawn2 = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_bloodDrainPrefab, partSocket.transform.position, partSocket.transform.localRotation);
        if (spawn2 != null)
        {
            ParticleSystem psSpawn = spawn2.GetComponent<ParticleSystem>();
            if (psSpawn != null)
            {
                spawn2.gameObject.SetActive(true);
                spawn2.transform.parent = partSocket.transform;
                spawn2.transform.localPosition = Vector3.zero;
                psSpawn.Play();
                m_particleSystems.Add(psSpawn);
            }
        }
    }

    /// <summary>
    /// General form of the drain spawn; InitializeMissingBodyPart uses it. The played system is
    /// tracked for DisableAllBlood.
    /// </summary>
    private void PlayBloodParticles(string bloodPrefab, Transform bloodSocket)
    {
        GameObject spawn = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(bloodPrefab, bloodSocket.transform.position, bloodSocket.transform.localRotation);
        if (spawn != null)
        {
            ParticleSystem psSpawn = spawn.GetComponent<ParticleSystem>();
            if (psSpawn != null)
            {
                spawn.gameObject.SetActive(true);
                spawn.transform.parent = bloodSocket;
                spawn.transform.localPosition = Vector3.zero;
                psSpawn.Play();
                m_particleSystems.Add(psSpawn);
            }
        }
    }

    private IEnumerator DisableBlood(ParticleSystem particles, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Stop(true) also stops child particle systems before the object goes back to the pool.
        particles.Stop(true);
        SingletonMonoBehaviour<ObjectPool>.Instance.Recycle(particles.gameObject);
    }

    /// <summary>
    /// After the delay, stops and recycles every tracked blood system, then clears the list so none
    /// is handled twice.
    /// </summary>
    private IEnumerator DisableAllBlood(float delay)
    {
        yield return new WaitForSeconds(delay);
        foreach (ParticleSystem particles in m_particleSystems)
        {
            particles.Stop(true);
            SingletonMonoBehaviour<ObjectPool>.Instance.Recycle(particles.gameObject);
        }
        m_particleSystems.Clear();
    }

    public void OnDeath()
    {
    }
}
