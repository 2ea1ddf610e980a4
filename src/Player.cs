using UnityEngine;

/// <summary>
/// The player. The scripts find it with FindObjectOfType and read only its transform, and its
/// object carries the tag "Player" that the triggers compare.
/// </summary>
public class Player : MonoBehaviour
{
}
