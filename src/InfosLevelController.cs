/*
 * Runs the in-level HUD. Update writes the current level and score every frame, and But is called
 * on each hit to grow a combo, add points, fill a five-step gauge and set balloons on fire. The
 * combo state lives in timeAtBut, addedScore, counterButsCombo and oldAddedScore, and
 * Levelfinished and OnDisable reset it. LevelStarted builds one stacked icon per fired balloon
 * under ballonsEnumerator and Levelfinished destroys them, so the two are called as a pair around
 * each level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfosLevelController : MonoBehaviour
{
    [SerializeField] Text level;
    [SerializeField] Text score;
    [SerializeField] GameObject butScore;

    // fx Fire
    [SerializeField] GameObject ballonsEnumerator;
    [SerializeField] GameObject infoFireBall;
    [SerializeField] Image gauge;
    public Material ballonOnFireMat;
    public GameObject ballonFireFx;

    public Image baseImage;
    public Image[] ballonsState;
    public int firedBallons;

    float timeAtBut;
    int addedScore;
    int counterButsCombo;
    int oldAddedScore;

    private void Awake() 
    {
        timeAtBut = Time.time;
        addedScore = 1;
        counterButsCombo = 0 ;
        oldAddedScore = 0;
    }

    /// <summary>
    /// A hit within 1 second of the previous one doubles addedScore; otherwise the combo restarts
    /// at the current level's value. The score grows by addedScore minus oldAddedScore, so a
    /// combo's total equals its last addedScore. At level 2, three quick hits show +2, +4 and +8
    /// but add 2, 2 and 4, for a total of 8.
    /// </summary>
    public void But(int bonusBallonFire)
    {        
        if(Time.time - timeAtBut <= 1)
        {
            counterButsCombo += 1;
            oldAddedScore = addedScore;
            addedScore *= 2;
        }
        else
        {

            oldAddedScore = 0;
            counterButsCombo = 1;
            addedScore = GameManager.env.currentLevel;
        }

        // gauge
        DOTween.Kill("TimerGaugeDown");
        // Each combo hit fills a fifth of the gauge, from one fifth again after every fifth hit; the
        // pending drain is killed first so the two don't fight.
        DOTween.To(() => gauge.fillAmount, x => gauge.fillAmount = x, ((counterButsCombo - 1) % 5 + 1) / 5f, 0.2f).SetId("TimerGaugeUp");

        // Every fifth hit of a combo drains the full gauge after 0.8 seconds and also sets the
        // next balloon on fire. When firedBallons is 0, no balloon is fired and only
        // GameManager.env.firstOnFire is raised.
        if(counterButsCombo % 5 == 0)
        {
            DOTween.To(() => gauge.fillAmount, x => gauge.fillAmount = x, 0f, 0.001f).SetDelay(0.8f).SetId("TimerGaugeDown");

            if(firedBallons == 0)
            {
                GameManager.env.firstOnFire = true;
            }
            else
            {                
                infoFireBall.transform.DOScale(1f, 0.205f).SetEase(Ease.OutBack).OnComplete(() => 
                {
                    infoFireBall.transform.DOScale(3f, 0.15f).SetEase(Ease.InBack).SetDelay(0.95f);
                });
            
                // firedBallons balls are left, so the next one to fire follows those already fired.
                int nextBallon = GameManager.env.ballons.Length - firedBallons;
                GameManager.env.ballons[nextBallon].tag = "BallonOnFire";          
                GameManager.env.ballons[nextBallon].GetComponent<Renderer>().material = ballonOnFireMat;
                Instantiate(ballonFireFx, GameManager.env.ballons[nextBallon].transform);
            }
        }
        else
        {
            // Between fifth hits, the gauge drains over 2.5 seconds after a 0.5 second pause, and
            // the next hit kills that drain.
            DOTween.To(() => gauge.fillAmount, x => gauge.fillAmount = x, 0f, 2.5f).SetDelay(0.5f).SetId("TimerGaugeDown");
        }

        GameObject pop = Instantiate(butScore);
        TextMesh textPop = pop.GetComponent<TextMesh>();        

        if(bonusBallonFire > 0)      
        {
            // A fire bonus multiplies the combo value by 5 and by bonusBallonFire. At addedScore 4
            // with a bonus of 2, the pop shows +40 and the score grows by 40 minus oldAddedScore.
            textPop.text = "+ " + (addedScore * 5 * bonusBallonFire);
            textPop.color = new Color(1, 0.26f, 0.16f);

            GameManager.env.score += (addedScore * 5 * bonusBallonFire) - oldAddedScore;
        }             
        else
        {
            textPop.text = "+ " + addedScore;

            if(counterButsCombo > 1)            
                textPop.color = new Color(1, 1 - 0.09f * counterButsCombo, 1 - 0.1f * counterButsCombo);
            else
                textPop.color = Color.white;

            GameManager.env.score += addedScore - oldAddedScore;
        }            
        
        // The pop rises 25 units and fades out after 0.3 seconds, and it is destroyed when the
        // fade ends.
        pop.GetComponent<MeshRenderer>().material.DOFade(0f, 0.7f).SetDelay(0.3f).SetEase(Ease.OutCirc).OnComplete(() => Destroy(pop));
        pop.transform.DOLocalMoveY(25, 1);

        timeAtBut = Time.time;
    }

    void Update()
    {
        level.text = Lang.Get("IL001") + " " + GameManager.env.currentLevel;
        score.text = GameManager.env.score + "";
    }

    public void PopInfos()
    {
        infoFireBall.transform.DOScale(1f, 0.205f).SetEase(Ease.OutBack).OnComplete(() => 
        {
            infoFireBall.transform.DOScale(3f, 0.15f).SetEase(Ease.InBack).SetDelay(0.95f);
        });
    }

    /// <summary>
    /// Creates firedBallons icons from baseImage, each raised 100 units above index 0 per step by
    /// shifting both offsets, so icon 2 sits 200 units higher.
    /// </summary>
    public void LevelStarted()
    {       
        ballonsState = new Image[firedBallons];
        
        for(int i = 0; i < firedBallons; i++)
        {
            
            ballonsState[i] = Instantiate(baseImage, ballonsEnumerator.transform);
       
            RectTransform state = ballonsState[i].GetComponent<RectTransform>();
        
            state.offsetMin = new Vector2(state.offsetMin.x, state.offsetMin.y + (100 * i));
            state.offsetMax = new Vector2(state.offsetMax.x, state.offsetMax.y + (100 * i));
        }
    }

    /// <summary>
    /// Ends the combo and destroys the icons built by LevelStarted, leaving an empty array so a
    /// second call has nothing to destroy.
    /// </summary>
    public void Levelfinished()
    {
        oldAddedScore = 0;
        counterButsCombo = 0;

        for(int i = 0; i < ballonsState.Length; i++)
        {
            Destroy(ballonsState[i].gameObject);
        }
        ballonsState = new Image[0];
    }

    private void OnEnable() 
    {
    }

    void OnDisable()
    {
        oldAddedScore = 0;
        counterButsCombo = 0;

        for(int i = 0; i < ballonsState.Length; i++)
            Destroy(ballonsState[i].gameObject);
    }
}
