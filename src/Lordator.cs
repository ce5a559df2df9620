using UnityEngine;

/// <summary>
/// The playable character. LevelGameManager places it at the level's checkpoint and switches its
/// movement on and off through allowMovement.
/// </summary>
public class Lordator : MonoBehaviour
{
    public static bool allowMovement;
}
