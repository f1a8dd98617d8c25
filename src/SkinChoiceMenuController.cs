using UnityEngine;

/// <summary>
/// Skin-choice menu: holds every skin prefab, indexed like GameManager.infosCharacters, so
/// characterSelected picks the one GameManager spawns as the player.
/// </summary>
public class SkinChoiceMenuController : MonoBehaviour
{
    public GameObject[] allOtherCharacter;
}
