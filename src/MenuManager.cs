/*
 * Acts as the persistent menu hub reached through the static env. Start keeps one instance alive
 * across scene loads and replaces each menu prefab field with an instance parented to it, so later
 * code works on the live copies. While the game is not being played, Update moves the hand pointer
 * to whichever UI element the EventSystem has selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuManager : MonoBehaviour
{
    public static MenuManager env;
    public GameObject startMenu;
    public GameObject choiceOfSkinMenu;
    public GameObject infosLevel;
    public GameObject levelWon;
    public GameObject gameOverMenu;
    public GameObject popUpNote;
    public GameObject handMain;

    [SerializeField] GameObject panelGDPR;

    GameObject lastSelectedGO;

    public bool canPlay;
    public int level;
    public float timerAdvert;

    void Start()
    {
        
        canPlay = false;

        // The duplicate is destroyed and spawns no menus of its own.
        if(env != null && env != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            env = this;
        }
        
        DontDestroyOnLoad(gameObject);  

        // Only choiceOfSkinMenu, infosLevel, gameOverMenu and popUpNote start hidden; levelWon,
        // startMenu and handMain stay active.
        choiceOfSkinMenu = Instantiate(choiceOfSkinMenu, transform);
        choiceOfSkinMenu.SetActive(false);

        infosLevel = Instantiate(infosLevel, transform);
        infosLevel.SetActive(false);

        levelWon = Instantiate(levelWon, transform);        
        
        gameOverMenu = Instantiate(gameOverMenu, transform);
        gameOverMenu.SetActive(false);

        popUpNote = Instantiate(popUpNote, transform);
        popUpNote.SetActive(false);       

        startMenu = Instantiate(startMenu, transform);

        handMain = Instantiate(handMain, transform);
    }

    void Update()
    {
        GameObject currentSelectedGO = EventSystem.current.currentSelectedGameObject;

        // The hand shows only when play is paused and the level info panel is hidden. It sits 0.25
        // units below the selected object and follows it each frame.
        if(canPlay && handMain.activeInHierarchy)
        {
            handMain.SetActive(false);
        }
        else if(!canPlay && !infosLevel.activeInHierarchy)
        {
            if(!handMain.activeInHierarchy)
                handMain.SetActive(true);
                
            if(currentSelectedGO != lastSelectedGO && currentSelectedGO != null)
            {
                handMain.transform.position = currentSelectedGO.transform.position + Vector3.down * 0.25f;
                lastSelectedGO = currentSelectedGO;
            }
            else if (currentSelectedGO != null)
            {
                handMain.transform.position = currentSelectedGO.transform.position + Vector3.down * 0.25f;
            }
        }


    }
}
