/*
 * Component that requires a GUITexture and an AudioSource and holds only a movie address field.
 */
using UnityEngine;

[RequireComponent( typeof( GUITexture ), typeof( AudioSource ) )]
public class WWWFullscreenMovie : MonoBehaviour {
private string url = "https://bennugd-vlc.googlecode.com/files/big_buck_bunny_480p.ogv";
}
