/*
 * Plays the level-change wipe. The panel slides in, the scene is cleaned and reloaded while the
 * panel covers the screen, and after 0.45 seconds the panel slides out, deactivates itself and
 * lets play resume.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class LevelWonController : MonoBehaviour
{
    [SerializeField] RectTransform leftToRightAnim;
    [SerializeField] RectTransform levelUpBg;
    [SerializeField] RectTransform levelUpTxt;
    [SerializeField] Text levelUp;
    [SerializeField] Text levelUpShadow;

void OnDisable()
    {
        // Snaps the wipe back to the left so that each enable slides it in from the same side.
        leftToRightAnim.DOAnchorPosX(-1500f, 0);
    }

    void OnEnable()
    {

        levelUp.text = Lang.Get("IL001") + " " + GameManager.env.currentLevel;
        levelUpShadow.text = levelUp.text;

        leftToRightAnim.DOAnchorPosX(0, 0.35f).SetEase(Ease.OutSine).OnComplete(
            () => {

                GameManager.env.CleanScene();
                GameManager.env.LoadScene();

                leftToRightAnim.DOAnchorPosX(1500f, 0.35f).SetDelay(0.45f).SetEase(Ease.InSine).OnComplete(() => {
                  gameObject.SetActive(false);
                  MenuManager.env.canPlay = true;
                });

            }
        
        );
    }
}
