/*
 * Drives one rider through a step state machine. Each Update first turns a fall below ground
 * height or an enemy hit into a MISS request, then reads jump or special input while in RUN, then
 * applies any pending next_step once and keeps the rider's z on the group root. Coroutines started
 * on a transition apply impulses and wait on the animation or a timer. They then snap the rider
 * onto the nearest horse's x and clear isJump, or set next_step back to RUN. Init has to be called
 * first, because it caches the start pose, the group root and the horses that Reset and the
 * adjusters use.
 */
using UnityEngine;
using System.Collections;

public class PlayerControl : MonoBehaviour
{
    /// <summary>
    /// Impulse sizes used with ForceMode.Impulse: X is the sideways push between horses (negated
    /// for a left jump), Y lifts on a jump, and the miss value lifts on a miss.
    /// </summary>
    private const float X_JUMP_FORCE_POWER = 0.23f;
    private const float Y_JUMP_FORCE_POWER = 0.4f;
    private const float Y_MISS_FORCE_POWER = 0.2f;
    /// <summary>
    /// While in RUN, JUMP or SPECIAL, any y below this counts as a fall and becomes a miss.
    /// </summary>
    private const float GROUND_HEIGHT = 0.1f;
    
    private const string ANIMATION_IDLE    = "idle_umatobi";
    private const string ANIMATION_JUMP    = "jump_umatobi";
    private const string ANIMATION_MISS    = "miss_umatobi";
    private const string ANIMATION_SPECIAL = "special_umatobi";
	
    public GameObject collideParticle;
    public GameObject bulletGO;
    public ParticleSystem enemyDestroyParticle;
	/// <summary>
	/// The order of values matters, because Update treats everything from RUN up to but not
	/// including MISS as the live range.
	/// </summary>
	public enum STEP
	{
		NONE = -1,
		LOADING,
		TITLE,
		RUN,
		JUMP,
		SPECIAL,
        MISS,
	};
	/// <summary>
	/// step is the current state, and next_step is a request that Update applies in a single frame
	/// and then clears back to NONE.
	/// </summary>
	public STEP step    = STEP.NONE;
	public STEP next_step = STEP.NONE;
	
    /// <summary>
    /// Below 5 the rider uses the arcing jump animation, and from 5 up the flat sideways jump; 0,
    /// 1, 3 and 6 change jump impulses, and 2, 3, 4 and 6 have their own specials.
    /// </summary>
    public int playerIndex;
	/// <summary>
	/// Set on entering JUMP and cleared by the jump coroutine when it finishes; JUMP returns to RUN
	/// only once it is false.
	/// </summary>
	private bool isJump;
	/// <summary>
	/// Latched by an enemy hit or a fall and cleared only by Reset. While it is set, both position
	/// adjusters do nothing and the coroutines leave velocity and constraints alone.
	/// </summary>
	private bool isColliedEnemy;
    /// <summary>
    /// True only while the special of rider 3 or 4 plays; an enemy touched then is removed instead
    /// of causing a miss.
    /// </summary>
    private bool isUnbeatable;
    private Vector3 initPosition;
    private Vector3 initRotation;
    private GameObject playerGroupRoot;
    private GameObject[] horses;
    /// <summary>
    /// The previous hit effect is destroyed before a new one is made, so this rider keeps at most
    /// one alive.
    /// </summary>
    private GameObject currentParticle;
	
	void Start()
	{
	}
    
    /// <summary>
    /// Captures the current pose as the reset target and looks up the tagged root and horses.
    /// Calling it again re-captures wherever the rider stands at that moment.
    /// </summary>
    public void Init()
    {
        this.initPosition = transform.position;
        this.initRotation = transform.rotation.eulerAngles;
        this.playerGroupRoot = GameObject.FindGameObjectWithTag("PlayerGroupRoot");
        this.horses = GameObject.FindGameObjectsWithTag("Horse");
        step = STEP.NONE;
        Reset();
    }
    
    /// <summary>
    /// Returns the rider to its cached pose in NONE with zero velocity and the idle clip. X and
    /// rotation are frozen so physics moves only y and z.
    /// </summary>
    public void Reset()
    {
        isJump = false;
        isColliedEnemy = false;
        isUnbeatable = false;
        
        transform.position = initPosition;
        transform.eulerAngles = initRotation;
        
        rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        
        step = STEP.NONE;
        
        rigidbody.velocity = Vector3.zero;
        animation.Play(ANIMATION_IDLE);
    }
	
	void Update()
	{
		int jumpType = -1;
        // A fall is handled like an enemy hit, so both reach MISS by the same path.
        if (step >= STEP.RUN && step < STEP.MISS)
        {
            if (this.transform.position.y < GROUND_HEIGHT)
            {
                isColliedEnemy = true;
            }

            if (isColliedEnemy)
            {
                next_step = STEP.MISS;
            }
        }
		// Input is read only when no transition is pending, so a miss requested above wins over a
		// jump pressed in the same frame.
		if(next_step == STEP.NONE)
		{
			switch(step)
			{
			case STEP.LOADING:
				break;
			case STEP.RUN:
                // If both jump buttons go down together, left wins; jumpType 1 means a push toward
                // -x and 2 toward +x.
                if (CrossPlatformInput.GetButtonDown("LeftJump"))
                {
                    jumpType = 1;
				}
                else if (CrossPlatformInput.GetButtonDown("RightJump"))
                {
                    jumpType = 2;
				}

                if (jumpType > 0)
                {
                    next_step = STEP.JUMP;
                }
                else if (CrossPlatformInput.GetButtonDown("Special"))
                {
                    next_step = STEP.SPECIAL;
				}
				break;
			case STEP.JUMP:
				if(!isJump)
				{
					next_step = STEP.RUN;
				}
				break;
			case STEP.MISS:
				break;

			default:
				break;
			}
		}
		// Entry actions run once per transition, in the frame the request is seen, before step is
		// overwritten.
		if(next_step != STEP.NONE)
		{
			switch(next_step)
			{
				case STEP.RUN:
				{
					// Entering RUN starts the group root moving forward, and
					// PlayerGroupControl.Reset stops it again.
					playerGroupRoot.GetComponent<PlayerGroupControl>().isRun = true;
				}
				break;
			case STEP.TITLE:
				animation.Play(ANIMATION_IDLE);
				break;
			case STEP.JUMP:
				// jumpType is the value read this same frame. If JUMP is requested from outside,
				// it stays -1 and the coroutines apply no sideways push.
				isJump = true;
                if (playerIndex < 5)
                {
				    animation.Play(ANIMATION_JUMP);
				    StartCoroutine(AnimationCheck(jumpType));
                }
                else
                {
                    StartCoroutine(AnimationFlatJump(jumpType));
                }
				break;
			case STEP.SPECIAL:
                animation.Play(ANIMATION_SPECIAL);
				StartCoroutine(AnimationCompleteSpecial());
				break;
			case STEP.MISS:
                if (currentParticle != null)
                {
                    DestroyObject(currentParticle);
                }
                currentParticle = (GameObject)Instantiate(collideParticle);
                currentParticle.transform.position = this.transform.position;
                // All constraints are released so the rider can tumble freely under physics.
                rigidbody.constraints = RigidbodyConstraints.None;
                Debug.Log("miss!!");
				animation.Play(ANIMATION_MISS);
				StartCoroutine(AnimationCompleteDown());
				break;
			default:
				break;
			}
			
			step = next_step;
			next_step = STEP.NONE;
		}
		// In RUN, JUMP and SPECIAL the rider's z follows the group root every frame, while x and y
		// are left to physics and the jump code.
		switch(step)
		{
			case STEP.RUN:
			case STEP.JUMP:
			AdjustPositionToPlayerGroupRoot();
			break;
            case STEP.SPECIAL:
            AdjustPositionToPlayerGroupRoot();
            break;
		}
	}

    /// <summary>
    /// While unbeatable, an enemy contact plays a burst 1 unit further along z, removes it after 1
    /// second and deactivates the enemy's parent. Otherwise the hit is latched for Update to turn
    /// into a miss.
    /// </summary>
    void OnCollisionStay(Collision other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            if (isUnbeatable)
            {
                Vector3 pos = new Vector3(other.gameObject.transform.position.x,
                                          other.gameObject.transform.position.y,
                                          other.gameObject.transform.position.z + 1.0f);
                ParticleSystem go = (ParticleSystem)Instantiate(enemyDestroyParticle, pos, Quaternion.identity);
                GameObject.Destroy(go.gameObject, 1.0f);

                other.gameObject.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                isColliedEnemy = true;
            }
        }
    }

	void OnCollisionEnter(Collision other)
    {
        // Forwarding makes the first contact frame count the same as later ones.
        OnCollisionStay(other);
    }
	
	/// <summary>
	/// Kicks the rider upward on a miss and then only waits for the clip. It never sets a step, so
	/// the rider stays in MISS until Reset.
	/// </summary>
	private IEnumerator AnimationCompleteDown()
	{
		Vector3 vecStart   = new Vector3(0.0f, Y_MISS_FORCE_POWER, 0.0f);
		rigidbody.AddForce(vecStart, ForceMode.Impulse);
		while(animation.isPlaying)
		{
			yield return null;
		}
	}

    private IEnumerator AnimationCompleteSpecial()
    {
        if (playerIndex == 2)
        {
            // Rider 2 fires only once the special clip's time reaches 0.5 seconds.
            while (animation[ANIMATION_SPECIAL].time < 0.5f)
            {
                yield return null;
            }
            GameObject bulletGO = (GameObject)Instantiate(this.bulletGO);
            // The bullet spawns 0.2 above and 0.1 ahead of the rider.
            bulletGO.transform.position = new Vector3(transform.position.x,
                                                      transform.position.y + 0.2f,
                                                      transform.position.z + 0.1f);
            // Rider 2's bullet has isCollectCoin off and rider 6's has it on; both get a reference
            // back to this rider.
            bulletGO.GetComponent<BulletControl>().isCollectCoin = false;
            bulletGO.GetComponent<BulletControl>().player = this;

            while (animation.isPlaying)
            {
                yield return null;
            }
        }
        else if (playerIndex == 3 || playerIndex == 4)
        {
            // The rider stays unbeatable for exactly as long as the animation keeps playing.
            this.isUnbeatable = true;
            while (animation.isPlaying)
            {
                yield return null;
            }
            this.isUnbeatable = false;
        }
        else if (playerIndex == 6)
        {
            GameObject bulletGO = (GameObject)Instantiate(this.bulletGO);
            bulletGO.transform.position = new Vector3(transform.position.x,
                                                      transform.position.y + 0.2f,
                                                      transform.position.z + 0.1f);
            bulletGO.GetComponent<BulletControl>().isCollectCoin = true;
            bulletGO.GetComponent<BulletControl>().player = this;

            while (animation.isPlaying)
            {
                yield return null;
            }
        }
        else
        {
            while (animation.isPlaying)
            {
                yield return null;
            }
        }
        // After a miss neither idle nor RUN may overwrite the miss.
        if (!isColliedEnemy)
        {
            animation.Play(ANIMATION_IDLE);
            next_step = STEP.RUN;
        }
    }

    /// <summary>
    /// Flat jump for riders 5 and up: a sideways-only impulse with X unfrozen, then a fixed wait of
    /// 0.2 s for rider 6 and 0.4 s otherwise. For example, rider 6 jumping right gets an x impulse
    /// of 0.23 * 2 = 0.46.
    /// </summary>
    private IEnumerator AnimationFlatJump(int i_jumpType)
    {
        this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        float xForce = 0.0f;
        if (i_jumpType == 1)
        {
            xForce = -X_JUMP_FORCE_POWER;
        }
        else if (i_jumpType == 2)
        {
            xForce = X_JUMP_FORCE_POWER;
        }
        if (playerIndex == 6)
        {
            xForce *= 2.0f;
        }
        Vector3 vecStart = new Vector3(xForce, 0.0f, 0.0f);
        rigidbody.AddForce(vecStart, ForceMode.Impulse);
        if (playerIndex == 6)
        {
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.4f);
        }
        // After a hit, velocity and constraints are left as the miss set them, but isJump still
        // clears.
        if (!isColliedEnemy)
        {
            rigidbody.velocity = Vector3.zero;
            AdjustjPositionToHorse();
            rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        }
        isJump = false;
    }

	/// <summary>
	/// Arcing jump for riders below 5. It waits 0.2 s for rider 0 and 0.1 s for the others, snaps
	/// to a horse, unfreezes X and applies the impulse.
	/// </summary>
	private IEnumerator AnimationCheck(int i_jumpType)
	{
        if (playerIndex == 0)
        {
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }
        AdjustjPositionToHorse();
        this.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
        float xForce = 0.0f;
        if (i_jumpType == 1)
        {
            xForce = -X_JUMP_FORCE_POWER;
        }
        else if (i_jumpType == 2)
        {
            xForce = X_JUMP_FORCE_POWER;
        }
        Vector3 vecStart = new Vector3(xForce, Y_JUMP_FORCE_POWER, 0.0f);
        if (playerIndex == 0)
        {
            // Jumping right, rider 0 gets (0.1725, 0.6), rider 1 gets (0.345, 0.232) and rider 3
            // gets (0.138, 0.24); other riders keep (0.23, 0.4).
            vecStart = new Vector3(vecStart.x * 0.75f, vecStart.y * 1.5f, 0.0f);
        }
        else if (playerIndex == 1)
        {
            vecStart = new Vector3(vecStart.x * 1.5f, vecStart.y * 0.58f, 0.0f);
        }
        else if (playerIndex == 3)
        {
            vecStart = new Vector3(vecStart.x * 0.6f, vecStart.y * 0.6f, 0.0f);
        }
		rigidbody.AddForce(vecStart, ForceMode.Impulse);
        // The rider is snapped once 90% of the jump clip has played and again when the clip ends;
        // rider 3 skips both snaps. The loop also exits if the animation stops early.
        float animationLength = animation[ANIMATION_JUMP].length * 0.9f;
        while (animation[ANIMATION_JUMP].time < animationLength && animation.isPlaying)
		{
			yield return null;
		}
        if (animation.isPlaying)
        {
            if (playerIndex != 3)
            {
                AdjustjPositionToHorse();
            }
            while (animation.isPlaying)
            {
                yield return null;
            }
        }
        if (!isColliedEnemy)
        {
            rigidbody.velocity = Vector3.zero;
            animation.Play(ANIMATION_IDLE);
            if (playerIndex != 3)
            {
                AdjustjPositionToHorse();
            }
            rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
        }
		isJump = false;
	}
	
	/// <summary>
	/// Only z is taken from the group root, and rotation is reset to the start angles. It is
	/// skipped after a hit so a tumbling rider is not pinned.
	/// </summary>
	private void AdjustPositionToPlayerGroupRoot()
	{
        if (isColliedEnemy)
        {
            return;
        }
		Vector3 newPos = new Vector3(transform.position.x, transform.position.y, playerGroupRoot.transform.position.z);
		transform.position = newPos;
		transform.eulerAngles = initRotation;
	}
	
	/// <summary>
	/// Moves only x to the horse at the smallest absolute x distance, where the first horse wins a
	/// tie. The set of horses is the one cached by Init.
	/// </summary>
	private void AdjustjPositionToHorse()
	{
        if (isColliedEnemy)
        {
            return;
        }

        int nearestHorseIdx = -1;
        float nearestDistance = float.MaxValue;
        for (int i = 0; i < horses.Length; i++)
        {
            GameObject horse = horses [i];
            float horseDistance = Mathf.Abs(horse.transform.position.x - transform.position.x);
            if (horseDistance < nearestDistance)
            {
                nearestHorseIdx = i;
                nearestDistance = horseDistance;
            }
        }

        Vector3 newPos = new Vector3(horses [nearestHorseIdx].transform.position.x, transform.position.y, transform.position.z);
        transform.position = newPos;
        transform.eulerAngles = initRotation;
	}
	
}
