/*
 * Minimal view of a character: its type, GameObject and Transform.
 */
using UnityEngine;

public interface ICharacter
{
	Transform GetTransform();
	
	CharacterType CharacterType { get; }
	GameObject GameObject { get; }
}
