/*
 * Shows a weapon's ammo on a button. Refresh writes the clip and reserve counts, or a single count
 * when no clip is given, and can then hide or reveal the button on a zero count. Unhide and
 * ForceUnhide both make the image opaque and show the button only once an Item is set. Unhide also
 * keeps the button hidden while zero ammo is set to be hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Rust.UI;

public class UIButton_Weapon : UIButton {
    [SerializeField]
    protected Text ClipText;
    
    [SerializeField]
    protected Text AmmoLeftText;
    
    [SerializeField]
    protected Image m_image;
    
    private Animator animator;
	
    [SerializeField]
    protected bool m_showWhenZeroAmmo = true;
	
    public Item Item { get; set; }
	
    protected override void Start()
    {
        base.Start();
		
        animator = ClipText.GetComponent<Animator>();
    }
	
    public override void Unhide()
    {
		if (!m_showWhenZeroAmmo && ClipText.text == "0")
		{
			return;
		}
		
        if (Item != null) {
            if (m_image != null) {
                var color = m_image.color;
                color.a = 1.0f;
                m_image.color = color;
            }
            base.Unhide();
        }                
    }
    
    public void ForceUnhide()
    {
        if (Item != null) {
            if (m_image != null) {
                var color = m_image.color;
                color.a = 1.0f;
                m_image.color = color;
            }
            base.Unhide();
        }
    }
    
    public void Refresh(int clip, int clipSize, int left) {
        if (ClipText != null && AmmoLeftText != null) {
            // A clip of -1 means there is no clip: Refresh(-1, 0, 5) puts "5" in the clip text and
            // blanks the reserve text.
            if (clip != -1) {
                ClipText.text       = clip.ToString();
                AmmoLeftText.text   = left.ToString();
            } else {
                ClipText.text       = left.ToString();
                AmmoLeftText.text   = string.Empty;
				
				if (!m_showWhenZeroAmmo)
				{
					if (ClipText.text == "0")
					{
						Hide(true);
					}
					else
					{
						ForceUnhide();
					}
				}
            }
			
            if (animator != null) {
                animator.SetTrigger("Change");
            }
        }
    }
}
