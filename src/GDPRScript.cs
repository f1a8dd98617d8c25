/*
 * Consent panel: Kill stores ConsentGame as 1 and removes the panel, OpenTOS opens the set URL,
 * and enabling the panel focuses firstSelected one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class GDPRScript : MonoBehaviour
{
    [SerializeField] private Button firstSelected;

    public string termsOfServiceURL;
    public void Kill()
    {
        PlayerPrefs.SetInt("ConsentGame",1);
        Destroy(gameObject);
    }
    public void OpenTOS()
    {
        Application.OpenURL(termsOfServiceURL);
    }

    private void OnEnable(){

        if(firstSelected != null)
        {
             StartCoroutine(ActiveBtn());
        }
       
    }

    IEnumerator ActiveBtn()
    {
        yield return null;
        firstSelected.Select();
        // Clearing first makes the EventSystem treat the button as newly selected even if it
        // already held focus.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstSelected.gameObject);
    }
}
