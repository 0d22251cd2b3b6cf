/*
 * Runs a boss fight with two rigidbody hands and a Lanzon transform, doing nothing until
 * BossActive is set. Hands glide home during the Animator's "Spawn" clip, and reaching "Idle" sets
 * CanMove and starts the boss music. From then on, ManageAttack picks an attack once the cooldown
 * runs out and steps it through attackPhase and attackTimer. EndAttack resets both and draws a new
 * cooldown, while ManageTimers returns idle hands home. Damage lowers HP and speeds up the hands,
 * and at zero HP Update reuses attackPhase and attackTimer for the death sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class BossController : MonoBehaviour
{
    public bool BossActive = false;

    private bool CanMove = false;

    private Animator anim;

    [Header("Boss Parts")]
    [SerializeField] private Rigidbody BossHandR;
    [SerializeField] private Rigidbody BossHandL;
    [SerializeField] private Transform Lanzon;

    /// <summary>
    /// World-space rest positions for the hands between attacks. In the death sequence the hands
    /// sink 15 units below them, and Lanzon flies back to LanzonInitialPos.
    /// </summary>
    private Vector3 BossHandRInitialPos = new Vector3(-13.5f, 3.5f, 9.5f);
    private Vector3 BossHandLInitialPos = new Vector3(13.5f, 3.5f, 9.5f);
    private Vector3 LanzonInitialPos = new Vector3(0f,4f,18f);

    [Header("Boss Life")]
    [SerializeField] private float maxHP = 3f;
    private float currentHP;
    [SerializeField] Slider HPSlider;

    [Header("Boss Behavior")]
    [SerializeField][Range(0, 10)] float cooldownMinTime = 1f;
    [SerializeField, Range(0, 10)] float cooldownMaxTime = 2f;
    private float cooldownTimer;
    [SerializeField, Range(1, 10)] float handsInitialSpeed = 1f;
    [SerializeField, Range(1, 10)] float handsFinalSpeed = 2f;
    [SerializeField, Range(0, 1)] float timeReductionScale = 0.5f;
    private float handsSpeed;
    private int currentAttack = 0;
    private int attackPhase = 0;
    /// <summary>
    /// Holds the duration from the last SetAttackTimer call; the speed curves divide elapsed time
    /// by it to get progress from 0 to 1.
    /// </summary>
    private float attackTimer = 0;
    private float totalAttackTime = 0;
    private bool attacking = false;
    private bool RightHand;
    private bool OnBossHead;

    [Header("Sounds")]
    [SerializeField] private AudioClip hurtSound;
    [SerializeField] private AudioClip stompSound;
    [SerializeField] private AudioClip deathSound;
    [SerializeField] private AudioClip splashSound;


    [Header("Particles")]
    [SerializeField] private GameObject StompParticles;
    [SerializeField] private GameObject SelfDamageParticles;
    private void Start()
    {
        anim = GetComponent<Animator>();
        currentHP = maxHP;
        handsSpeed = handsInitialSpeed;
        HPSlider.value = currentHP / maxHP;
    }

    private void Update()
    {
        if (!BossActive)
        {
            return;
        }

        // Death sequence, primed by Damage with attackPhase 0 and a 2 s timer. The hands sink at
        // 20 units/s while the phases below advance.
        if (currentHP <= 0)
        {
            BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, BossHandLInitialPos + new Vector3(0, -15, 0), 20 * Time.deltaTime);
            BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, BossHandRInitialPos + new Vector3(0, -15, 0), 20 * Time.deltaTime);

            // The timer only decrements while positive, so it dips just below zero on the frame it
            // runs out; phase 1 therefore starts about 2 s after death.
            if (attackPhase == 0 && attackTimer < 0)
            {
                attackPhase = 1;
                SetAttackTimer(2f);
            }

            if (attackPhase == 1)
            {
                Lanzon.SetParent(null);
                Lanzon.position = Vector3.MoveTowards(Lanzon.position, LanzonInitialPos, 8 * Time.deltaTime);
                // Phase 1 ends after 2 s or once Lanzon is within 3 units of its start point,
                // whichever comes first.
                if(attackTimer < 0 || (LanzonInitialPos - Lanzon.position).magnitude < 3f)
                {
                    attackPhase = 2;
                    SetAttackTimer(4f);
                }
            }

            if (attackPhase == 2)
            {
                // As the 4 s timer runs down, s goes from 0 to 12 and traces an arc. At s 0 the
                // offset is (0, -1, 0), at s 6 (timer 2) it is (0, 8, -6), and at s 12 it is (0,
                // -1, -12).
                float s = (3f * (4f - attackTimer));
                Vector3 targetPos = new Vector3(0, (float)(8f - 0.25f * System.Math.Pow(s - 6,2)),-s);
                targetPos += LanzonInitialPos;

                Lanzon.position = Vector3.MoveTowards(Lanzon.position, targetPos, 8 * Time.deltaTime);

                if (attackTimer < 0)
                {
                    // Phase 3 matches no moving branch and only keeps the spin below going, so
                    // StopBossFight is called a single time.
                    attackPhase = 3;
                    BossLevelManager.Instance.StopBossFight();
                }
            }

            if (attackPhase >= 2)
            {
                Lanzon.rotation = Quaternion.Euler(0, Lanzon.rotation.eulerAngles.y + 60 * Time.deltaTime, 0);
            }

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }
            return;
        }

        // Indexing [0] requires a clip playing on Animator layer 0. This check, the Idle check
        // below and the Hurt check in Damage all rely on clip names.
        if (anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Spawn")
        {
            BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, BossHandLInitialPos, 1.2f * Time.deltaTime * handsSpeed);
            BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, BossHandRInitialPos, 1.2f * Time.deltaTime * handsSpeed);
        }

        // CanMove turns on the first frame the Idle clip plays; until then ManageAttack and
        // ManageTimers return at once.
        if (!CanMove && anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Idle")
        {
            CanMove = true;
            BossLevelManager.Instance.PlayBossMusic();
        }

        if (currentHP > 0)
            ManageAttack();
        ManageTimers();
    }

    private void ManageAttack()
    {
        if (!CanMove)
        {
            return;
        }

        // A player above y 10 counts as being on the boss's head. This forces the stomp attack and
        // raises the hover height to 25.
        OnBossHead = BossLevelManager.Instance.Player.transform.position.y > 10;

        if (!attacking && cooldownTimer <= 0)
        {
            SelectCurrentAttack();
        }

        if (attacking)
        {
            switch (currentAttack)
            {
                case 0:
                    OneHandSweep();
                    break;
                case 1:
                    OneHandStomp();
                    break;
                case 2:
                    DoubleHandStomp();
                    break;
                case 3:
                    DoubleHandRampage();
                    break;
            }
        }
    }


    private void SelectCurrentAttack()
    {
        // maxAttack is an exclusive upper bound for Random.Range. With maxHP 3 the half-HP
        // threshold is (int)(0.5 * 4) = 2. At 3 HP only attacks 0 and 1 are possible, at 2 HP up
        // to 2, and at 1 HP up to 3.
        int maxAttack = currentHP <= 1 ? 4 : currentHP <= (int)(0.5f * (maxHP + 1)) ? 3 : 2;
        // A sweep (0) as the previous attack excludes another sweep. Because currentAttack starts
        // at 0 and Damage resets it to 0, the first attack and the first after a hit are never a
        // sweep; at full HP with maxHP 3 this forces Range(1, 2) = 1.
        int minAttack = currentAttack == 0 ? 1 : 0;
        // At half HP or below, the bound is capped by the previous attack: after attack 2 the draw
        // is Range(0, 2), and after attack 1 it is Range(0, 1) = 0. A reset to 0 by Damage skips
        // this cap.
        if (currentHP <= (int)(0.5f * (maxHP + 1)) && currentAttack > 0)
            maxAttack = System.Math.Min(maxAttack, currentAttack);
        currentAttack = Random.Range(minAttack, maxAttack);
        // Being on the head always overrides the draw with the one-hand stomp, while RightHand is
        // still drawn at random.
        if(OnBossHead)
        {
            currentAttack = 1;
        }
        RightHand = Random.Range(0, 2) == 0;
        attacking = true;
        Debug.Log("Current Attack: " + currentAttack);
    }

    private void SetAttackTimer(float time)
    {
        attackTimer = totalAttackTime = time;
    }

    private float GetHPRelatedMultiplier(float timeReductionEffectiveness = 1f)
    { 
        // Shortens timings linearly as HP drops, starting from 1 at full HP. With maxHP 3 and
        // timeReductionScale 0.5, HP 2 gives 1 - 0.5 * 1 / 2 = 0.75 and HP 1 gives 0.5. Passing
        // 0.5 halves the effect, so HP 1 then gives 0.75. The clamp keeps the divisor at least 1.
        return 1 - timeReductionEffectiveness * timeReductionScale * (maxHP - currentHP) / System.Math.Clamp(maxHP - 1, 1, 100);
    }    

    private void OneHandStomp()
    {

        if (attackPhase == 0)
        {
            Debug.Log("OneHandStomp");
            // 7 * multiplier is the longest the hand may track the player; getting close cuts this
            // short.
            SetAttackTimer(7 * GetHPRelatedMultiplier());
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }

        if (attackPhase == 1)
        {
            Rigidbody hand = RightHand ? BossHandR : BossHandL;

            Vector3 targetPos = BossLevelManager.Instance.Player.transform.position;
            targetPos.y = OnBossHead ? 25 : 15;

            if (attackTimer >= 0.1f * GetHPRelatedMultiplier())
            {
                hand.transform.position = Vector3.MoveTowards(hand.transform.position, targetPos, 9 * Time.deltaTime * handsSpeed);
                // Within 3 units of the target, only a final 0.1 * multiplier hold remains before
                // the drop.
                if ((targetPos - hand.transform.position).magnitude < 3)
                {
                    SetAttackTimer( 0.1f * GetHPRelatedMultiplier());
                }
            }
            else
            {
                // During that hold, a player on the head turns on SetCanDamageBoss for the hand.
                if(OnBossHead)
                    hand.GetComponent<BossHand>().SetCanDamageBoss(true);
            }
                

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                SetAttackTimer( 1.5f * GetHPRelatedMultiplier(0.5f));
                attackPhase = 2;
                hand.GetComponent<BossHand>().SetCanHit(true);
                if (OnBossHead)
                    hand.GetComponent<BossHand>().SetCanDamageBoss(true);
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase == 2)
        {
            Rigidbody hand = RightHand ? BossHandR : BossHandL;
            // The speed curve is 40 * sin(π * clamp(2p - 0.2, -0.5, 0.5)), with p = elapsed /
            // total. At p 0 it is about -23.5, so the hand briefly rises; at p 0.1 it is 0; from p
            // 0.35 on it stays at the full 40 downward. The same curve drives every drop and sweep
            // below.
            float speed = (float)(40f * System.Math.Sin(System.Math.PI * System.Math.Clamp(-0.2f + 2 * (totalAttackTime - attackTimer) / totalAttackTime, -0.5f, 0.5f)));

            hand.linearVelocity = speed * handsSpeed * Vector3.down;


            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                EndAttack();
            }
        }
    }

    private void OneHandSweep()
    {

        if (attackPhase == 0)
        {
            Debug.Log("OneHandSweep");
            SetAttackTimer( 7 * GetHPRelatedMultiplier());
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }
        Rigidbody hand = RightHand ? BossHandR : BossHandL;
        Rigidbody selectedHand = RightHand ? BossHandL : BossHandR;

        if (attackPhase == 1)
        {
            // The attacking hand goes to the far side at height 15: x -23 for the right hand, 23
            // for the left, at the player's z clamped to -6..5.
            Vector3 targetPosHand = new Vector3(RightHand ? -23 : 23, 15, System.Math.Clamp(BossLevelManager.Instance.Player.transform.position.z,-6,5));
            // The other hand moves twice as fast to just above its own rest position, at y 4
            // instead of 3.5.
            Vector3 targetPosSelectedHand = new Vector3((RightHand ? 13.5f : -13.5f), 4, 9.5f);

            if (attackTimer >= 0.5f * GetHPRelatedMultiplier())
            {
                hand.transform.position = Vector3.MoveTowards(hand.transform.position, targetPosHand, 10 * Time.deltaTime * handsSpeed);
                selectedHand.transform.position = Vector3.MoveTowards(selectedHand.transform.position, targetPosSelectedHand, 20 * Time.deltaTime * handsSpeed);
                // Both hands count as placed when their summed remaining distance is under 6;
                // after that only a 0.5 * multiplier hold remains.
                if ((targetPosHand - hand.transform.position).magnitude + (targetPosSelectedHand - selectedHand.transform.position).magnitude < 6)
                {
                    SetAttackTimer( 0.5f * GetHPRelatedMultiplier());
                }
            }

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                SetAttackTimer( 3 * GetHPRelatedMultiplier());
                attackPhase = 2;
                hand.GetComponent<BossHand>().SetCanHit(true);
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase == 2)
        {

            // While the attacking hand drops, the other hand sinks to y -2 at its rest x and z.
            Vector3 targetPosSelectedHand = new Vector3((RightHand ? 13.5f : -13.5f), -2, 9.5f);
            selectedHand.transform.position = Vector3.MoveTowards(selectedHand.transform.position, targetPosSelectedHand, 14 * Time.deltaTime * handsSpeed);

            float speed = (float)(40f * System.Math.Sin(System.Math.PI * System.Math.Clamp(-0.2f + 2 * (totalAttackTime - attackTimer) / totalAttackTime, -0.5f, 0.5f)));

            hand.linearVelocity = speed * handsSpeed * Vector3.down;

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                hand.GetComponent<BossHand>().SetCanHit(true);
                SetAttackTimer( 2 * GetHPRelatedMultiplier());
                attackPhase = 3;
                Debug.Log("Starting Phase 3");
            }
        }
        else if (attackPhase == 3)
        {

            Vector3 targetPosSelectedHand = new Vector3((RightHand ? 10.8f : -10.8f), 9 , 9.5f);
          
            selectedHand.transform.position = Vector3.MoveTowards(selectedHand.transform.position, targetPosSelectedHand, 14 * Time.deltaTime * handsSpeed);

            // Phase 3 lasts 2 * multiplier. The hand sweeps sideways with a 60 peak (the right
            // hand toward +x from x -23), then stands still for the final 1 * multiplier while the
            // other hand rises to y 9.
            if (attackTimer >= 1 * GetHPRelatedMultiplier())
            {
                float speed = (float)(60f * System.Math.Sin(System.Math.PI * System.Math.Clamp(-0.2f + 2 * (totalAttackTime - attackTimer) / totalAttackTime, -0.5f, 0.5f)));
                hand.linearVelocity = speed * handsSpeed * (RightHand ? Vector3.right : Vector3.left);
            }
            else
                hand.linearVelocity = Vector3.zero;

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                EndAttack();
            }
        }
    }

    private void DoubleHandStomp()
    {

        if (attackPhase == 0)
        {
            Debug.Log("DoubleHandStomp");
            SetAttackTimer( 7 * GetHPRelatedMultiplier());
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }


        if (attackPhase == 1)
        {
            // Both hands line up at height 15 and the player's clamped z, the right hand at x -23
            // and the left at x 23.
            Vector3 targetPos = new Vector3(0, 15, System.Math.Clamp(BossLevelManager.Instance.Player.transform.position.z, -6, 5));
           
            if (attackTimer >= 0.5f * GetHPRelatedMultiplier())
            {
                BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, targetPos - new Vector3(23, 0, 0), 10 * Time.deltaTime * handsSpeed);
                BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, targetPos + new Vector3(23, 0, 0), 10 * Time.deltaTime * handsSpeed);
                if ((targetPos  - new Vector3(23, 0, 0) - BossHandR.transform.position).magnitude + (targetPos  + new Vector3(23, 0, 0) - BossHandL.transform.position).magnitude < 6)
                {
                    SetAttackTimer( 0.5f * GetHPRelatedMultiplier());
                }
            }

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                SetAttackTimer( 2 * GetHPRelatedMultiplier());
                attackPhase = 2;
                BossHandR.GetComponent<BossHand>().SetCanHit(true);
                BossHandL.GetComponent<BossHand>().SetCanHit(true);
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase == 2)
        {
            float speed = (float)(40f * System.Math.Sin(System.Math.PI * System.Math.Clamp(-0.2f + 2 * (totalAttackTime - attackTimer) / totalAttackTime, -0.5f, 0.5f)));

            BossHandR.linearVelocity = speed * handsSpeed * Vector3.down;
            BossHandL.linearVelocity = speed * handsSpeed * Vector3.down;


            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                BossHandR.GetComponent<BossHand>().SetCanHit(true);
                BossHandL.GetComponent<BossHand>().SetCanHit(true);
                // For the closing phase both hands get SetCanHit and SetCanDamageBoss, then sweep
                // toward each other from opposite sides with a 60 peak.
                BossHandR.GetComponent<BossHand>().SetCanDamageBoss(true);
                BossHandL.GetComponent<BossHand>().SetCanDamageBoss(true);
                SetAttackTimer(1 * GetHPRelatedMultiplier());
                attackPhase = 3;
                Debug.Log("Starting Phase 3");
            }
        }
        else if (attackPhase == 3)
        {

            float speed = (float)(60f * System.Math.Sin(System.Math.PI * System.Math.Clamp(-0.2f + 2 * (totalAttackTime - attackTimer) / totalAttackTime, -0.5f, 0.5f)));

            BossHandR.linearVelocity = speed * handsSpeed * Vector3.right;
            BossHandL.linearVelocity = speed * handsSpeed * Vector3.left;


            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                EndAttack();
            }
        }
    }

    private void DoubleHandRampage()
    {

        if (attackPhase == 0)
        {
            Debug.Log("DoubleHandRampage");
            SetAttackTimer( 2 * GetHPRelatedMultiplier());
            attackPhase = 1;
            Debug.Log("Starting Phase 1");
        }

        // Rampage cycles attackPhase by its remainder mod 3: 1 tracks the player, 2 drops the
        // hand, 0 swaps hands. The setup above handles phase 0 first, so the cycle starts at 1 in
        // the same frame.
        if (attackPhase % 3 == 1)
        {
            Rigidbody hand = RightHand ? BossHandR : BossHandL;

            Vector3 targetPos = BossLevelManager.Instance.Player.transform.position;
            targetPos.y = OnBossHead ? 25 : 15;

            // The hand follows the player only until the last 0.5 * multiplier of its 2 *
            // multiplier tracking time, then holds.
            if (attackTimer >= 0.5f * GetHPRelatedMultiplier())
            {
                hand.transform.position = Vector3.MoveTowards(hand.transform.position, targetPos, 14 * Time.deltaTime * handsSpeed);
            }

            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                SetAttackTimer(0.8f * GetHPRelatedMultiplier());
                attackPhase++;
                hand.GetComponent<BossHand>().SetCanHit(true);
                Debug.Log("Starting Phase 2");
            }
        }
        else if (attackPhase % 3 == 2)
        {
            Rigidbody hand = RightHand ? BossHandR : BossHandL;
            float speed = (float)(40f * System.Math.Sin(System.Math.PI * System.Math.Clamp(-0.2f + 2 * (totalAttackTime - attackTimer) / totalAttackTime, -0.5f, 0.5f)));

            hand.linearVelocity = speed * handsSpeed * Vector3.down;


            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            if (attackTimer <= 0)
            {
                attackPhase++;
                hand.GetComponent<BossHand>().SetCanHit(false);
                Debug.Log("Starting Phase 1");
            }

        }
        else if (attackPhase % 3 == 0)
        {
            // The swap lasts one frame and sets the next tracking time.
            Debug.Log("ChangeHands");
            RightHand = !RightHand;
            SetAttackTimer( 2 * GetHPRelatedMultiplier());
            attackPhase++;
        }

        // Phases 3, 6 and 9 are swaps, so the attack ends at phase 10 after three stomps that
        // alternate hands, such as right, left, right.
        if(attackPhase > 9)
        {
            EndAttack();
        }
    }

    public void EndAttack()
    {

        attacking = false;
        // Cooldown is drawn between cooldownMinTime and an upper limit that shrinks with HP. With
        // maxHP 3, min 1 and max 2, HP 3 draws 1 to 2 s, HP 2 draws 1 to 1.5 s, and HP 1 always
        // gives 1 s.
        cooldownTimer = Random.Range(cooldownMinTime, cooldownMinTime + (currentHP - 1) * (cooldownMaxTime - cooldownMinTime) / System.Math.Clamp(maxHP - 1, 1, 100));
        BossHandL.linearVelocity = Vector3.zero;
        BossHandR.linearVelocity = Vector3.zero;
        BossHandR.GetComponent<BossHand>().SetCanHit(false);
        BossHandL.GetComponent<BossHand>().SetCanHit(false);
        BossHandR.GetComponent<BossHand>().SetCanDamageBoss(false);
        BossHandL.GetComponent<BossHand>().SetCanDamageBoss(false);
        attackPhase = 0;
        Debug.Log("Attack ended");
    }

    private void ManageTimers()
    {
        if (!CanMove)
        {
            return;
        }

        // A hand returns to rest during cooldown, or during attacks 1 and 3 when it is the unused
        // hand; attacks 0 and 2 move both hands themselves.
        if ((cooldownTimer > 0 || (RightHand && currentAttack != 2 && currentAttack != 0)))
            BossHandL.transform.position = Vector3.MoveTowards(BossHandL.transform.position, BossHandLInitialPos, 14 * Time.deltaTime * handsSpeed);
        if ((cooldownTimer > 0 || (!RightHand && currentAttack != 2 && currentAttack != 0)))
            BossHandR.transform.position = Vector3.MoveTowards(BossHandR.transform.position, BossHandRInitialPos, 14 * Time.deltaTime * handsSpeed);

        // Cooldown counts down only between attacks; ManageAttack starts the next attack once it
        // reaches 0.
        if (cooldownTimer > 0 && !attacking)
        {
            cooldownTimer -= Time.deltaTime;
        }
    }


    public void Damage()
    {
        // Hits are ignored after death and while the Hurt clip plays, so one Hurt animation
        // absorbs further hits.
        if(currentHP <= 0 || anim.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Hurt")
        {
            return;
        }
        EndAttack();
        currentHP--;
        HPSlider.value = currentHP / maxHP;
        if (currentHP > 0)
        { 
            // Hand speed rises linearly with damage taken: with maxHP 3, initial 1 and final 2, HP
            // 2 gives 1.5 and HP 1 gives 2.
            handsSpeed = handsInitialSpeed + (maxHP - currentHP) * (handsFinalSpeed - handsInitialSpeed) / System.Math.Clamp(maxHP - 1, 1, 100);
            // Resetting to 0 makes the next selection skip the sweep and the half-HP cap.
            currentAttack = 0;
            anim.Play("Hurt");
            Debug.Log("Boss damaged");
        }
        else
        {
            anim.Play("Death");
            Debug.Log("Boss defeated");
            if (AudioManager.Instance != null)
                AudioManager.Instance.StopAudio();
            // These prime the death sequence in Update, which starts from phase 0 with a 2 s
            // timer.
            attackPhase = 0;
            SetAttackTimer(2f);
        }
    }

    public void PlayHurtSound(Vector3 position)
    {
        // Sound helpers skip playback when no AudioManager exists. Hurt and death use
        // PlaySoundFXClip, while splash and stomp use PlaySoundFX3DClip.
        if (AudioManager.Instance != null)
            AudioManager.Instance.PlaySoundFXClip(hurtSound, position);
    }

    public void PlayDeathSound()
    {
        if (AudioManager.Instance != null)
            AudioManager.Instance.PlaySoundFXClip(deathSound, transform.position);
    }

    public void PlaySplashSound(Vector3 position)
    {
        if (AudioManager.Instance != null)
            AudioManager.Instance.PlaySoundFX3DClip(splashSound, position);
    }

    public void SpawnStompParticles(Vector3 position, Quaternion rotation)
    {
        GameObject particles = Instantiate(StompParticles, position, rotation);

        // Particle objects are destroyed after 1 second, whatever the length of the effect.
        Destroy(particles, 1);

        if (AudioManager.Instance != null)
            AudioManager.Instance.PlaySoundFX3DClip(stompSound, position);
    }

    public void SpawnHurtParticles(Vector3 position, Quaternion rotation)
    {
        GameObject particles = Instantiate(SelfDamageParticles, position, rotation);

        Destroy(particles, 1);

        PlayHurtSound(position);
    }
}
