/*
 * Plays a one-shot shockwave effect. On Start it broadcasts OnEvent_Shockwave to this object and
 * its children, plays the clip if it loaded, and triggers destruction on every Destructible
 * collider within 8 units of the Player-tagged object; the first Update then removes the
 * component.
 */
using UnityEngine;

public class StatusEffect_Shockwave : MonoBehaviour
{
	private AudioSource shockwaveAudio;
	private AudioClip shockwaveClip;
	
	void Awake()
    {
		shockwaveAudio = gameObject.AddComponent<AudioSource>();
		shockwaveClip = (AudioClip)Resources.Load("Audio/Accessory/Shockwave");
	}
	
	void Start()
	{
		BroadcastMessage("OnEvent_Shockwave", SendMessageOptions.DontRequireReceiver);

        if (shockwaveClip != null)
        {
            shockwaveAudio.PlayOneShot(shockwaveClip);
        }

        Vector3 playerPos = GameObject.FindGameObjectWithTag("Player").transform.position;

        Collider[] colliders = Physics.OverlapSphere(playerPos, 8.0f);
        for (int i = 0; i < colliders.Length; ++i)
        {
            if (colliders[i].gameObject.GetComponent<Destructible>() != null)
            {
                colliders[i].gameObject.GetComponent<Destructible>().ActivateDestruction();
            }
        }

    }
	
	void OnDisable()
	{
        // Removes only this component; the AudioSource added in Awake stays on the object, so the
        // clip can keep playing.
        Destroy(this);
	}
	
	private void Update()
    {
        OnDisable();
    }
}
