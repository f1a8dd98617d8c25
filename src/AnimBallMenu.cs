using UnityEngine;
using DG.Tweening;

public class AnimBallMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Shakes around its start point for 30 seconds per loop and restarts forever; the id lets
        // the enable and disable handlers find this tween.
        transform.DOShakePosition(30f, 10f, 2, 90, false, false).SetEase(Ease.Linear).SetLoops(-1,LoopType.Restart).SetId("Ballon");
    }
    public void OnEnable()
    {
       DOTween.Play("Ballon");
    }
    public void OnDisable()
    {
        DOTween.Pause("Ballon");
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
