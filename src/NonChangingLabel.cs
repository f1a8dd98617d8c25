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
}
