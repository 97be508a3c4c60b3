/*
 * Moves a floating enemy through a flag-driven state machine in FixedUpdate. It wanders to random
 * points inside a rectangle, chases the player once within 8 units, winds up for a second, lunges,
 * cools down and chases again, sometimes switching between the player and twiggy. Plant calls
 * override this: AttractorPlant pulls it to a point and suspends the attack states, SleepyPlant
 * puts it to sleep once it drifts near the plant, and ReleasedFromPlant sends it back to
 * wandering. BlownUp and ShrunkDown scale it until it is marked dead and moved away. Several flags
 * can be true at once, so their blocks run in order within a single step.
 */
using UnityEngine;

public class EnemyFloater : MonoBehaviour
{
    tk2dSpriteAnimator anim;
    float angle;
    /// <summary>
    /// Wander bounds in world units. GetRandomTargetDirection picks targets between these, and
    /// reaching any of them triggers a new target.
    /// </summary>
    public int maxSize, minSize, currentSize, leftXRestriction, rightXRestriction, upYRestriction, downYRestriction;
    public Vector3 target;
    public int passiveSpeed, chaseSpeed, attackSpeed;
    public GameObject thePlayer, twiggy;
    public bool chasing, prepareAttack, attacking, coolingDown;
    float prepareAttackTimer;
    Vector2 attackDirection, startAttackPosition;
    /// <summary>
    /// passive is the wandering state and starts true. readyToAttack gates the move from chasing to
    /// winding up, so only one attack is prepared per cooldown cycle.
    /// </summary>
    public bool passive = true;
    bool readyToAttack = true;
    /// <summary>
    /// Scale change per FixedUpdate while blowing up or shrinking. Starting from a scale of 1, it
    /// takes 20 steps to reach 3 and about 7 steps to reach 0.3.
    /// </summary>
    float growthRate = .1f;
    float timeSinceLastAttack;
    GameObject currentAttackTarget;
    float flashRedTimer;
    public bool flashRed, blowingUp, shrinkingDown, dead;
    public bool sawAttractorPlant, arrivedAtPlant;
    public GameObject currentPlant;
    public bool checkDistanceToSleepy, asleep, chaseDinoTrap;
    public GameObject DinoTrap;
    public GameObject myAnim;

    void Start()
    {
        anim = myAnim.GetComponent<tk2dSpriteAnimator>();
    }

    void FixedUpdate()
    {
        // This move runs before the dead check, so a dead floater is still pulled toward DinoTrap
        // at 8 units per second.
        if(chaseDinoTrap)
        {
            transform.position = (Vector2.MoveTowards(transform.position, DinoTrap.transform.position, 8 * Time.deltaTime));
        }

        if (!dead)
        {
            if (checkDistanceToSleepy)
            {
                // SleepyPlant does not change target, so sleep only begins once the floater's own
                // movement brings it within 2 units of currentPlant. From then on, asleep blocks
                // the whole behaviour branch below.
                if (Vector2.Distance(transform.position, currentPlant.transform.position) <= 2)
                {
                    asleep = true;
                }
            }

            // While attracted, every wander, chase and attack block is skipped. The floater stops
            // 2 units short of the plant point and stays there.
            if (sawAttractorPlant && !arrivedAtPlant)
            {
                if (Vector2.Distance(transform.position, target) >= 2)
                {
                    transform.position = (Vector2.MoveTowards(transform.position, target, passiveSpeed * Time.deltaTime));
                }

                else
                {
                    arrivedAtPlant = true;
                }
            }

            else if (!sawAttractorPlant && !asleep)
            {
                if (blowingUp)
                {
                    // Growing and shrinking run every step until the threshold is reached. The
                    // floater is then parked at (100, 100) and, now dead, stops every behaviour
                    // except the DinoTrap pull.
                    transform.localScale += new Vector3(growthRate, growthRate);

                    if (transform.localScale.x >= 3)
                    {
                        blowingUp = false;
                        dead = true;
                        transform.position = new Vector3(100, 100);
                    }
                }

                if (shrinkingDown)
                {
                    transform.localScale -= new Vector3(growthRate, growthRate);

                    if (transform.localScale.x <= .3f)
                    {
                        shrinkingDown = false;
                        dead = true;
                        transform.position = new Vector3(100, 100);
                    }
                }

                if (passive)
                {
                    transform.position = Vector3.MoveTowards(transform.position, target, passiveSpeed * Time.deltaTime);

                    // Reaching any bound, or getting within 0.5 of the target, picks a new random
                    // target, which keeps the wander inside the rectangle.
                    if (transform.position.x >= rightXRestriction)
                    {
                        GetRandomTargetDirection();
                    }

                    if (transform.position.x <= leftXRestriction)
                    {
                        GetRandomTargetDirection();
                    }

                    if (transform.position.y >= upYRestriction)
                    {
                        GetRandomTargetDirection();
                    }

                    if (transform.position.y <= downYRestriction)
                    {
                        GetRandomTargetDirection();
                    }

                    if (Vector2.Distance(transform.position, target) <= .5f)
                    {
                        GetRandomTargetDirection();
                    }

                    // This check only runs while passive, and nothing in this class sets passive
                    // back to true, so once chasing starts the floater never returns to wandering.
                    if (Vector2.Distance(transform.position, thePlayer.transform.position) <= 8 && !chasing)
                    {
                        passive = false;
                        chasing = true;

                        currentAttackTarget = thePlayer;
                    }
                }

                if (chasing)
                {
                    transform.position = (Vector2.MoveTowards(transform.position, currentAttackTarget.transform.position, chaseSpeed * Time.deltaTime));

                    // readyToAttack is cleared here and only restored when the cooldown ends. So
                    // even if the floater stays within 3 units, it winds up at most once per
                    // cycle.
                    if (readyToAttack && Vector2.Distance(transform.position, currentAttackTarget.transform.position) <= 3)
                    {
                        chasing = false;
                        prepareAttack = true;
                        readyToAttack = false;
                    }
                }

                if (prepareAttack)
                {
                    prepareAttackTimer += Time.deltaTime;

                    // After a 1 second wind-up, the lunge vector is fixed as the full offset to
                    // the target, not a unit vector. Lunge speed therefore grows with distance: an
                    // offset of 3 units with attackSpeed 5 moves 15 units per second.
                    if (prepareAttackTimer >= 1)
                    {
                        attackDirection = currentAttackTarget.transform.position - transform.position;
                        startAttackPosition = transform.position;

                        prepareAttackTimer = 0;
                        prepareAttack = false;
                        attacking = true;
                    }
                }

                if (attacking)
                {
                    transform.Translate(attackDirection * attackSpeed * Time.deltaTime);

                    if (Vector2.Distance(transform.position, attackDirection) <= .2)
                    {
                        attacking = false;
                        chasing = false;
                        coolingDown = true;

                        GetRandomTargetDirection();
                    }

                    // The lunge ends after travelling 3 units from where it began, and a new
                    // random target is chosen for the cooldown drift.
                    if (Vector2.Distance(transform.position, startAttackPosition) >= 3)
                    {
                        attacking = false;
                        chasing = false;
                        coolingDown = true;

                        GetRandomTargetDirection();
                    }
                }

                // Cooldown drifts toward the random target at chase speed for just over 1 second.
                // It then resumes chasing currentAttackTarget with an attack ready.
                if (coolingDown)
                {
                    timeSinceLastAttack += Time.deltaTime;
                    transform.position = (Vector2.MoveTowards(transform.position, target, chaseSpeed * Time.deltaTime));

                    // If the other character is within 8 units during cooldown, a fresh random
                    // pick is made every step, so the target can flip back and forth until the
                    // cooldown ends.
                    if (currentAttackTarget == thePlayer)
                    {
                        if (Vector2.Distance(transform.position, twiggy.transform.position) <= 8)
                        {
                            RandomlyDecideWhoToAttack();
                        }
                    }

                    else if (currentAttackTarget == twiggy)
                    {
                        if (Vector2.Distance(transform.position, thePlayer.transform.position) <= 8)
                        {
                            RandomlyDecideWhoToAttack();
                        }
                    }

                    if (timeSinceLastAttack > 1)
                    {
                        chasing = true;
                        readyToAttack = true;
                        timeSinceLastAttack = 0;
                        coolingDown = false;
                    }
                }

                if (flashRed)
                {
                    flashRedTimer += Time.deltaTime;

                    // Resets the colour to white 0.3 s after flashRed is set, and clears the flag
                    // and timer so the next flash starts from zero.
                    if (flashRedTimer > .3f)
                    {
                        flashRed = false;
                        flashRedTimer = 0;
                        transform.GetComponent<Renderer>().material.color = Color.white;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the int overload of Random.Range, so x runs from leftXRestriction up to but not
    /// including rightXRestriction, and z is fixed at -1. CheckAnimation then turns the sprite
    /// toward the new target.
    /// </summary>
    public void GetRandomTargetDirection()
    {
        // Pick a random destination

        target.x = Random.Range(leftXRestriction, rightXRestriction);
        target.y = Random.Range(upYRestriction, downYRestriction);
        target.z = -1;

        // set animation

        CheckAnimation();
    }

    public void RandomlyDecideWhoToAttack()
    {
        // Returns 0 or 1 with equal odds, so either character can be picked, including the current
        // one.
        int randomAttackTarget = Random.Range(0, 2);

        switch (randomAttackTarget)
        {
            case 0: currentAttackTarget = twiggy;
                break;

            case 1: currentAttackTarget = thePlayer;
                break;
        }
    }

    public void BlownUp()
    {
        blowingUp = true;
    }

    public void ShrunkDown()
    {
        shrinkingDown = true;
    }

    /// <summary>
    /// Points the floater at the plant, cancels any lunge in progress and registers this floater in
    /// the plant's birrels array. It is skipped if already listed; otherwise it takes the first
    /// null slot, and if no slot is null it is not registered.
    /// </summary>
    public void AttractorPlant(Vector3 plant, GameObject plantObject)
    {
        bool dontAdd = false;

        target = plant;
        sawAttractorPlant = true;
        currentPlant = plantObject;
        attacking = false;
        GuntletQualityGiver plantBirrelCheck = plantObject.GetComponent<GuntletQualityGiver>();

        for (int i = 0; i < plantBirrelCheck.birrels.Length; i++ )
        {
            if (gameObject == plantBirrelCheck.birrels[i])
            {
                dontAdd = true;
                break;
            }
        }

        if (!dontAdd)
        {
            for (int i = 0; i < plantBirrelCheck.birrels.Length; i++)
            {
                if (plantBirrelCheck.birrels[i] == null)
                {
                    plantBirrelCheck.birrels[i] = gameObject;
                    break;
                }
            }
        }

    }

    /// <summary>
    /// Same registration as AttractorPlant, but this only switches on the sleep distance check;
    /// target and the attraction flags are left as they are.
    /// </summary>
    public void SleepyPlant(Vector3 plant, GameObject plantObject)
    {
        bool dontAdd = false;
        currentPlant = plantObject;
        checkDistanceToSleepy = true;
        GuntletQualityGiver plantBirrelCheck = plantObject.GetComponent<GuntletQualityGiver>();

        for (int i = 0; i < plantBirrelCheck.birrels.Length; i++)
        {
            if (gameObject == plantBirrelCheck.birrels[i])
            {
                dontAdd = true;
                break;
            }
        }

        if (!dontAdd)
        {
            for (int i = 0; i < plantBirrelCheck.birrels.Length; i++)
            {
                if (plantBirrelCheck.birrels[i] == null)
                {
                    plantBirrelCheck.birrels[i] = gameObject;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Maps the heading toward the current target to one of eight flight animations. Atan2 gives
    /// -180 to 180 degrees; headings with negative y are shifted into 180 to 360, so the full range
    /// is 0 to 360. Each 45-degree sector is centred on a compass direction, with Fly_Right
    /// wrapping across 0. For example, (0, -1) gives -90, becomes 270 and plays Fly_Down. A zero
    /// offset normalises to zero, Atan2 returns 0 and Fly_Right plays.
    /// </summary>
    public void CheckAnimation()
    {
        // Get direction

        Vector2 direction = target - transform.position;
        direction.Normalize();

        // Get angle

        angle = Mathf.Atan2(direction.y, direction.x);

        if (direction.y < 0)
        {
            angle = (Mathf.PI * 2) - Mathf.Abs(angle);
        }

        // Convert to degrees 180 / Mathf.PI

        angle *= Mathf.Rad2Deg;

        // Play animation

        if (angle >= 180 - 22.5 && angle < 180 + 22.5)
        {
            anim.Play("Fly_Left");
        }
        else if (angle >= 90 + 22.5 && angle < 90 + 67.5)
        {
            anim.Play("Fly_UpLeft");
        }
        else if (angle >= 90 - 22.5 && angle < 90 + 22.5)
        {
            anim.Play("Fly_Up");
        }
        else if (angle >= 0 + 22.5 && angle < 90 - 22.5)
        {
            anim.Play("Fly_UpRight");
        }
        else if (angle >= 360 - 22.5 || angle < 0 + 22.5)
        {
            anim.Play("Fly_Right");
        }
        else if (angle >= 270 + 22.5 && angle < 360 - 22.5)
        {
            anim.Play("Fly_DownRight");
        }
        else if (angle >= 270 - 22.5 && angle < 270 + 22.5)
        {
            anim.Play("Fly_Down");
        }
        else if (angle >= 180 + 22.5 && angle < 270 - 22.5)
        {
            anim.Play("Fly_DownLeft");
        }
    }

    /// <summary>
    /// Returns to wandering with a new target and clears every plant flag. currentPlant and this
    /// floater's entry in the plant's birrels array are left unchanged.
    /// </summary>
    public void ReleasedFromPlant()
    {
        GetRandomTargetDirection();
        sawAttractorPlant = false;
        arrivedAtPlant = false;
        checkDistanceToSleepy = false;
        asleep = false;
    }
}
