/*
 * Drives the game-over panel. When it is enabled, it shows the run's score and level beside the
 * records, decides whether to offer a paid second chance, and pops in the restart and home buttons
 * after a short delay. Each of the three button handlers closes the panel and hands control back
 * through GameManager.env and MenuManager.env, clearing the scene before anything is loaded or the
 * start menu is shown. The useSecondChance and notUseSecondChance fields on GameManager carry the
 * second-chance state between runs. OnDisable rewinds the buttons and tweens so the next OnEnable
 * starts from the same layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameOverMenuController : MonoBehaviour
{
    [SerializeField] Button firstSelected;
    [SerializeField] Text level;
    [SerializeField] Text highLevel;
    [SerializeField] Text score;
    [SerializeField] Text highScore;

    // secondChance
    [SerializeField] Image counter;
    [SerializeField] GameObject paymentByVideo;
    [SerializeField] GameObject paymentByDiamond;
    [SerializeField] GameObject buttonSecondChance, buttonRestart, buttonHome;
    Image background;

    void Awake()
    {
        background = gameObject.GetComponent<Image>();
    }

    /// <summary>
    /// Continues the same run. CleanScene then LoadScene rebuild the level while score and
    /// currentLevel are kept, and the 5 diamonds taken here are the same amount OnEnable requires
    /// before it shows this option.
    /// </summary>
    public void SecondChance()
    {
        MenuManager.env.popUpNote.SetActive(false);

        GameManager.env.CleanScene();
        GameManager.env.LoadScene();

        MenuManager.env.canPlay = true;
        MenuManager.env.gameOverMenu.SetActive(false);

        GameManager.env.diamonds -= 5;

        // Setting useSecondChance stops OnEnable from offering a second chance again until a
        // restart or a return home clears it.
        GameManager.env.useSecondChance = true;
        GameManager.env.notUseSecondChance = 0;
    }

    public void ClickOnRestart()
    {
        MenuManager.env.popUpNote.SetActive(false);

        // A run that used its second chance clears the streak, and any other ending adds one to
        // it. A count of 3 makes OnEnable offer the second chance, for example after three
        // restarts in a row without using one.
        if(GameManager.env.useSecondChance)
        {
            GameManager.env.notUseSecondChance = 0;
            GameManager.env.useSecondChance = false;
        }
        else
        {
            GameManager.env.notUseSecondChance++;
        }

        GameManager.env.CleanScene();
        // Unlike SecondChance, a restart drops the score and starts again from level 1.
        GameManager.env.score = 0;
        GameManager.env.currentLevel = 1;

        MenuManager.env.infosLevel.SetActive(true);
        GameManager.env.LoadScene();

        MenuManager.env.canPlay = true;
        gameObject.SetActive(false);
    }

    public void ClickOnHome()
    {
        MenuManager.env.popUpNote.SetActive(false);
        if(GameManager.env.useSecondChance)
        {
            GameManager.env.notUseSecondChance = 0;
            GameManager.env.useSecondChance = false;
        }
        else
        {
            GameManager.env.notUseSecondChance++;
        }  

        GameManager.env.CleanScene();
        
        GameManager.env.player.SetActive(false);
        GameManager.env.cageGoal.SetActive(false);

        GameManager.env.currentLevel = 1;
        MenuManager.env.startMenu.SetActive(true);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Waits one frame before selecting. Clearing the EventSystem selection first makes it register
    /// firstSelected again, even if that button was already selected.
    /// </summary>
    IEnumerator ActiveBtn()
    {
        yield return null;
        firstSelected.Select();
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(firstSelected.gameObject);
    }

    void OnEnable()
    {
        // Nothing below runs while Lang.count is 0, including the label refresh, the text updates
        // and the second-chance decision.
        if (Lang.count == 0) return;

        Lang.ChangeLabelsFromLang();

        if (firstSelected != null)
            StartCoroutine(ActiveBtn());

        background.DOFade(0.45f, 0.5f).SetId("fadeGameOverMenuController");
        
        float buttonsDelay = 0.5f;

        // The offer needs an unused second chance, at least 5 diamonds, and either a streak of 3
        // or a score of at least 60% of the high score. With a high score of 1000, a score of 600
        // qualifies.
        if(!GameManager.env.useSecondChance && (GameManager.env.notUseSecondChance >= 3 || GameManager.env.score >= GameManager.env.highScore * 0.6f) && GameManager.env.diamonds >= 5)
        {
            buttonsDelay = 0.8f;

            counter.fillAmount = 1;
            // The fill drains from 1 to 0 over 10 seconds and then hides the second-chance button,
            // so the offer lapses if it is not taken in time.
            DOTween.To(() => counter.fillAmount, x => counter.fillAmount = x, 0, 10).SetId("delayReward").OnComplete(() => buttonSecondChance.SetActive(false));

            paymentByDiamond.SetActive(true);
            paymentByVideo.SetActive(false);
        }
        else
        {
            buttonSecondChance.SetActive(false);
        }

        score.text = GameManager.env.score + "";
        level.text = Lang.Get("IL001") + " " + GameManager.env.currentLevel;
        highScore.text = GameManager.env.highScore + "";
        highLevel.text = GameManager.env.highLevel + "";

        // A move to the current position acts only as a delay of buttonsDelay seconds before
        // the button pops in.
        buttonRestart.transform.DOMove(buttonRestart.transform.position, buttonsDelay).SetId("WaitButton").OnComplete(() => {
            buttonRestart.SetActive(true);
            buttonRestart.transform.DOScale(1.2f, 0.2f).OnComplete(() => buttonRestart.transform.DOScale(1f, 0.2f));
        });

        buttonHome.transform.DOMove(buttonHome.transform.position, buttonsDelay).SetId("WaitButton").OnComplete(() => {
            buttonHome.SetActive(true);
            buttonHome.transform.DOScale(1.2f, 0.2f).OnComplete(() => buttonHome.transform.DOScale(1f, 0.2f));
        });

    }
    
    void OnDisable()
    {
        DOTween.Complete("WaitButton");
        buttonRestart.SetActive(false);
        buttonHome.SetActive(false);

        // secondChance
        DOTween.Complete("delayReward");
        // The second-chance button is switched back on after its countdown is completed, so the
        // next OnEnable alone decides whether it stays visible.
        buttonSecondChance.SetActive(true);       
        
        // A zero-length fade puts the background alpha back to 0 at once and completes the pending
        // fade-in as it starts.
        background.DOFade(0, 0).OnStart(() => DOTween.Complete("fadeGameOverMenuController"));
    }
}
