/*
 * Moves one goalie row left and right across a lane from x = -5.5 to 5.5. One of six modes in the
 * move list, picked by typeMove, starts when DoMovement is called. Simple, FastHalfTurn and Jerky
 * chain DOTween moves through OnComplete callbacks, tagged with ids 1, 3 and 4 so GameManager can
 * kill them. HalfTurnRandom and Accelerate only set flags that FixedUpdate acts on each physics
 * step. RotateAnim turns the three goalie bodies at every reversal, and disabling the object puts
 * it back where it spawned.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class GoalieController : MonoBehaviour
{
    /// <summary>
    /// Captured at spawn and restored in OnDisable.
    /// </summary>
    Vector3 disabledPosition;
    public GameObject goalie1;
    public GameObject goalie2;
    public GameObject goalie3;
    public GameObject gem;

    public int typeMove = 0;
    /// <summary>
    /// Index matches typeMove: 0 StandUp, 1 Simple, 2 HalfTurnRandom, 3 FastHalfTurn, 4 Jerky, 5
    /// Accelerate.
    /// </summary>
    readonly List<System.Action> move = new List<System.Action>();

    public bool accelerate;
    /// <summary>
    /// Current speed for Accelerate mode, and sign is the direction in which that speed is
    /// changing.
    /// </summary>
    float accelerateSpeed = 5f;
    private int sign = +1;

    Vector3 dir = Vector3.left;

    public bool halfTurnRandom;
    float halfTurnSpeed = 5f;
    /// <summary>
    /// Target y angle for the next RotateAnim call.
    /// </summary>
    private float alpha = 180f;

    float jerkySpeed = 0.25f;
    float jerkyPause = 0.75f;
    float fastSpeed = 1.6f;
    float simpleSpeed = 2f;

    /// <summary>
    /// LANDLENGTH equals RIGHT − LEFT, and every mode uses these bounds.
    /// </summary>
    public const float LEFT = -5.5f;
    public const float RIGHT = 5.5f;
    public const float LANDLENGTH = 11f;

    /// <summary>
    /// State for HalfTurnRandom: whether a mid-lane reversal is in progress, the point to reverse
    /// at, and the speed factor.
    /// </summary>
    bool halfTurn = false;
    float returnPoint;
    float dist;
    float step;

    void Awake()
    {
        disabledPosition = transform.position;

        goalie1 = transform.GetChild(0).gameObject;
        goalie2 = transform.GetChild(1).gameObject;
        goalie3 = transform.GetChild(2).gameObject;
        gem = transform.GetChild(3).gameObject;

        move.Add(() =>
        {
            StandUp();
        });

        move.Add(() =>
        {
            Simple();
        });

        move.Add(() =>
        {
            HalfTurnRandom();
        });

        move.Add(() =>
        {
            FastHalfTurn();
        });

        move.Add(() =>
        {
            Jerky();
        });

        move.Add(() =>
        {
            Accelerate();
        });
    }

    /// <summary>
    /// Rotates all three bodies so whichever one is active faces the new direction. alpha goes 180
    /// → 360 (reset to 0) → 180, so the facing alternates between 180° and 0°.
    /// </summary>
    void RotateAnim()
    {
        goalie1.transform.DORotate(new Vector3(0, alpha, 0), 0.2f).SetEase(Ease.OutQuad).SetId("RotationKeeper");
        goalie2.transform.DORotate(new Vector3(0, alpha, 0), 0.2f).SetEase(Ease.OutQuad).SetId("RotationKeeper");
        goalie3.transform.DORotate(new Vector3(0, alpha, 0), 0.2f).SetEase(Ease.OutQuad).SetId("RotationKeeper");

        alpha += 180f;
        alpha = (alpha > 180f) ? 0 : alpha;
    }

    void FixedUpdate()
    {
        if (accelerate)
        {
            // Speed swings between about 1.8 and 5 by 0.035 per fixed step, so a full swing from 5
            // down to 1.8 takes about 92 steps.
            accelerateSpeed += 0.035f * sign;

            if (accelerateSpeed <= 1.8f)
                sign = +1;

            if (accelerateSpeed >= 5f)
                sign = -1;

            if (transform.position.x <= LEFT)
            {
                RotateAnim();
                dir = -Vector3.left;
            }
            else if (transform.position.x >= RIGHT)
            {
                RotateAnim();
                dir = Vector3.left;
            }

            transform.Translate(dir * Time.deltaTime * accelerateSpeed);
        }

        if (halfTurnRandom)
        {
            if (transform.position.x <= LEFT)
            {
                if (returnPoint == LEFT)
                    halfTurn = false;

                RotateAnim();
                dir = -Vector3.left;
            }
            else if (transform.position.x >= RIGHT)
            {
                if (returnPoint == RIGHT)
                    halfTurn = false;

                RotateAnim();
                dir = Vector3.left;
            }

            // When no turn is pending, each step has a 1 in 500 chance to pick a reversal point at
            // ±3.6666667 on the goalie's current side of centre.
            if (Random.Range(0, 500) == 1 && !halfTurn)
            {
                halfTurn = true;
                returnPoint = transform.position.x > 0f
                    ? 3.6666667f
                    : -3.6666667f;
            }

            // Once returnPoint is reset to an edge, this branch stops, and halfTurn clears when
            // that edge is reached. Until then, speed scales by the distance to the point, capped
            // at 1, e.g. 0.5 units away means half speed, so the goalie eases into the turn.
            if (halfTurn && returnPoint != LEFT && returnPoint != RIGHT)
            {
                if (Mathf.Abs(returnPoint - transform.position.x) < 0.01f)
                {
                    RotateAnim();
                    dir = (dir == Vector3.left) ? -Vector3.left : Vector3.left;
                    // Leaving at -3.67 toward the right sets returnPoint to RIGHT.
                    returnPoint = dir == Vector3.left ? LEFT : RIGHT;
                }

                dist = Mathf.Abs(returnPoint - transform.position.x);
                dist = (dist < 1f)
                    ? dist : 1f;
            }
            else
            {
                dist = 1f;
            }

            transform.Translate(dir * Time.deltaTime * halfTurnSpeed * dist);
        }
    }

    private void OnEnable()
    {

    }

    private void OnDisable()
    {
        transform.position = disabledPosition;
    }

    /// <summary>
    /// Hides all four children, and GameManager shows the ones it wants afterwards.
    /// </summary>
    public void DisableAll()
    {
        goalie1.SetActive(false);
        goalie2.SetActive(false);
        goalie3.SetActive(false);
        gem.SetActive(false);
    }

    /// <summary>
    /// typeMove must be 0 to 5.
    /// </summary>
    public void DoMovement()
    {
        move[typeMove]();
    }

    void Accelerate()
    {
        accelerate = true;
    }

    void HalfTurnRandom()
    {
        halfTurnRandom = true;
    }

    /// <summary>
    /// edge is a boundary value, LEFT or RIGHT, compared exactly.
    /// </summary>
    void MoveByStep(float edge, float step)
    {
        if (edge == LEFT)
        {
            if (transform.position.x <= LEFT)
            {
                RotateAnim();
                MoveByStep(RIGHT, step);
            }
            else
            {
                // A 0.25 s move by one step, then a 0.75 s tween to the goalie's current position
                // that acts as a pause, then the next step. All these tweens carry id 4.
                transform.DOMove(new Vector3(transform.position.x - step, transform.position.y, transform.position.z), jerkySpeed).SetId(4)
                .OnComplete(() =>
                {
                    transform.DOMove(transform.position, jerkyPause).SetId(4)
                    .OnComplete(() =>
                    {
                        MoveByStep(edge, step);
                    });
                });
            }
        }
        else if (edge == RIGHT)
        {
            if (transform.position.x >= RIGHT)
            {
                RotateAnim();
                MoveByStep(LEFT, step);
            }
            else
            {
                transform.DOMove(new Vector3(transform.position.x + step, transform.position.y, transform.position.z), jerkySpeed).SetId(4)
                .OnComplete(() =>
                {
                    transform.DOMove(transform.position, jerkyPause).SetId(4)
                    .OnComplete(() =>
                    {
                        MoveByStep(edge, step);
                    });
                });
            }
        }
    }

    void Jerky()
    {
        // Random.Range(1, 5) gives 1 to 4, so the step is 5.5, 2.75, about 1.83 or 1.375.
        step = LANDLENGTH / (Random.Range(1, 5)
            * 2);

        // Starting one step from LEFT puts every stop on a step multiple from LEFT, so the goalie
        // lands on the edges: with step 2.75 the stops are -5.5, -2.75, 0, 2.75 and 5.5.
        transform.position = new Vector3(LEFT + step, transform.position.y, transform.position.z);

        if (RandomDirection())
        {
            MoveByStep(LEFT, step);
        }
        else
        {
            MoveByStep(RIGHT, step);
        }
    }

    /// <summary>
    /// From an edge, it runs to the centre and back to the same edge, 0.8 s each way with a turn at
    /// each end. From mid-lane, it first heads to a random edge.
    /// </summary>
    void FastHalfTurn()
    {
        // Exact comparison works because the previous tween finishes on the edge value.
        if (transform.position.x == LEFT)
        {
            RotateAnim();
            transform.DOMove(new Vector3(0, transform.position.y, transform.position.z), fastSpeed / 2)
            .OnComplete(() =>
            {
                RotateAnim();
                transform.DOMove(new Vector3(LEFT, transform.position.y, transform.position.z), fastSpeed / 2)
                .OnComplete(FastHalfTurn)
                .SetId(3);
            })
            .SetId(3);
        }
        else if (transform.position.x == RIGHT)
        {
            RotateAnim();
            transform.DOMove(new Vector3(0, transform.position.y, transform.position.z), fastSpeed / 2)
            .OnComplete(() =>
            {
                RotateAnim();
                transform.DOMove(new Vector3(RIGHT, transform.position.y, transform.position.z), fastSpeed / 2)
                 .OnComplete(FastHalfTurn)
                .SetId(3);
            })
            .SetId(3);
        }
        else if (RandomDirection())
        {
            transform.DOMove(new Vector3(LEFT, transform.position.y, transform.position.z),
                RatioTimeAtPosition(fastSpeed, LEFT))
                .OnComplete(FastHalfTurn)
            .SetId(3);
        }
        else
        {
            transform.DOMove(new Vector3(RIGHT, transform.position.y, transform.position.z),
                RatioTimeAtPosition(fastSpeed, RIGHT))
                .OnComplete(FastHalfTurn)
            .SetId(3);
        }
    }

    /// <summary>
    /// Hides the whole row, and OnDisable puts it back at its spawn point.
    /// </summary>
    void StandUp()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Linear edge-to-edge runs of 2 s each. The first leg from mid-lane is shortened to keep the
    /// same speed.
    /// </summary>
    void Simple()
    {
        if (transform.position.x == LEFT)
        {
            RotateAnim();
            transform.DOMove(new Vector3(RIGHT, transform.position.y, transform.position.z), simpleSpeed)
                .OnComplete(Simple)
                .SetId(1)
            .SetEase(Ease.Linear);
        }
        else if (transform.position.x == RIGHT)
        {
            RotateAnim();
            transform.DOMove(new Vector3(LEFT, transform.position.y, transform.position.z), simpleSpeed)
            .OnComplete(Simple)
            .SetId(1)
            .SetEase(Ease.Linear);
        }
        else if (RandomDirection())
        {
            transform.DOMove(new Vector3(LEFT, transform.position.y, transform.position.z),
                RatioTimeAtPosition(simpleSpeed, LEFT))
                .OnComplete(Simple)
                .SetId(1)
            .SetEase(Ease.Linear);
        }
        else
        {
            transform.DOMove(new Vector3(RIGHT, transform.position.y, transform.position.z),
                RatioTimeAtPosition(simpleSpeed, RIGHT))
                .OnComplete(Simple)
                .SetId(1)
            .SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// Travel time in proportion to the distance left. At x = 0, ratio is 0.5, so with a base of 2
    /// s the trip to either edge takes 1 s. At x = 3.3, ratio is 0.8, so reaching RIGHT takes 0.4
    /// s.
    /// </summary>
    float RatioTimeAtPosition(float speedBase, float edge)
    {
        var ratio = (transform.position.x - LEFT) / LANDLENGTH;

        if (edge == LEFT)
        {
            return speedBase * ratio;
        }
        else
        {
            return speedBase * (1 - ratio);
        }
    }
    /// <summary>
    /// Picks a random x and tries again, through recursion, while another active row sits within
    /// 0.5 units.
    /// </summary>
    public void RandomStart()
    {
        transform.position = new Vector3(Random.Range(LEFT, RIGHT), transform.position.y, transform.position.z);

        for (int i = 0; i < GameManager.env.level.nbRank; i++)
        {
            if (i > 0)
            {
                // i starts effectively at 1, so enemies[0] is never part of the comparison.
                if (gameObject != GameManager.env.enemies[i])
                {
                    if (Mathf.Abs(transform.position.x - GameManager.env.enemies[i].transform.position.x) < 0.5f)
                        RandomStart();
                }
            }
        }
    }

    /// <summary>
    /// Even odds. Callers treat true as heading toward LEFT.
    /// </summary>
    bool RandomDirection()
    {
        if (Random.Range(0, 2) == 0)
            return true;
        return false;
    }
}
