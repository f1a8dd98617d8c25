using UnityEngine;
using UnityEngine.UI;
public class NonChangingLabel : MonoBehaviour {

    public string _idText;
    /// <summary>
    /// Registers this label so a language change can rewrite its text.
    /// </summary>
    public void Awake() {
        Lang._labelsNoChange.Add(gameObject.GetComponent<Text>());
    }

    /// <summary>
    /// Unregisters this label, so a language change never reaches a destroyed Text.
    /// </summary>
    public void OnDestroy() {
        Lang._labelsNoChange.Remove(gameObject.GetComponent<Text>());
    }
}
