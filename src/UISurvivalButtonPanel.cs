/*
 * A general popup with a title, content text and an optional icon. Show activates and fills it,
 * Hide deactivates it, and OnClick forwards the given message name to MessageReciever.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvivalButtonPanel : MonoBehaviour
{
	public Text Title;
	public Text Content;
    public Image Icon;

	public Animator Animator;
	
	public GameObject MessageReciever;
	
	public void Show( string title, string content, Sprite img )
	{
		gameObject.SetActive( true );

        if(Title != null)
        {
		    Title.text = title;
        }

        if (Content != null)
        {
		    Content.text = content;
        }

        if(Icon != null)
        {
            // A null sprite hides the icon object rather than showing an empty image.
            Icon.gameObject.SetActive(img != null);
            Icon.sprite = img;
        }
	}
	
	public void Hide()
	{
		gameObject.SetActive( false );
	}
	
	public void OnClick( string message )
	{
		if ( MessageReciever != null )
		{
			// DontRequireReceiver means a message with no matching handler is simply dropped.
			MessageReciever.SendMessage( message, SendMessageOptions.DontRequireReceiver );		
		}
	}
}
