/*
 * Moves the player body each physics step from touch or keyboard input and eases the time scale
 * toward a slow value while freeze is on. On win it steers toward the cup, and on lose Update
 * makes it drift and grow. Update also runs several timed state machines: shrink and regrow
 * scaling, the timed little mode, a kinematic toggle spread over several frames, and a blink cycle
 * after an ultra-god hit. Shield and freeze set flags that Invoke clears after godDuration, and
 * the collision handler reads the god flag before it kills the player. Trigger contacts award
 * coins and pickups by object name.
 */
using UnityEngine;

#pragma warning disable 0108

public class PlayerMovement : MonoBehaviour
{
    #region Variables
    //Constants
    public enum TomSound { CHECKPOINT, CAUTION, STRANGE, YUHU, WHAT }

    //Public
    [Header("Settings")]
    public float sensitivity;
    /// <summary>
    /// Scaled by Time.deltaTime as the lerp fraction when no key is held and velocity eases back
    /// toward the downward drift.
    /// </summary>
    public float backLerp;
    public float moveLerp;
    /// <summary>
    /// Speed of the default downward drift that is the target whenever there is no input; SetLose
    /// sets it to zero.
    /// </summary>
    public float backSpeed;

    public float desktopSpeed;
    public float iosSpeed;
    /// <summary>
    /// Multiplies the first touch's per-frame drag delta for any touch input.
    /// </summary>
    public float androidSpeed;
    /// <summary>
    /// Upper bound on velocity magnitude, applied after both touch and keyboard handling.
    /// </summary>
    public float clampSpeed;

    /// <summary>
    /// Seconds that both the shield and the freeze stay on before their scheduled Disable call
    /// runs.
    /// </summary>
    public float godDuration;

    /// <summary>
    /// Time scale eased toward while freeze is on in the GAME state.
    /// </summary>
    public float freezeTimeScale;
    /// <summary>
    /// When set, hazard contacts start the blink damage cycle in UpdateDamage instead of a death.
    /// </summary>
    public bool ultraGod;

    /// <summary>
    /// Tilt angle used by SetFlip for skins at index 3 and above, which rotate instead of flipping
    /// sprites.
    /// </summary>
    public float maxDegrees;
    public float rotateSpeed;

    /// <summary>
    /// Length of each hidden or visible phase of the blink cycle.
    /// </summary>
    public float damageDuration;

    [Header("References")]
    public Rigidbody2D rb;
    public GameplayManager gameplay;
    public Shield shield;
    public Shield freezeShield;
    /// <summary>
    /// Indexed by gameManager.activeSkin and parallel to colliders, animators and renderers.
    /// </summary>
    public GameObject[] skins;
    public Transform cupTrans;
    [Header("Sounds")]
    public AudioClip[] coinClips;
    public AudioClip[] tomSounds;
    public AudioSource tomSource;
    public AudioSource coinSource;
    public AudioSource miniatureSource;

    [Header("Collect")]
    public GameObject scoreText;
    public GameObject[] specialScoreText;
    public Transform worldCanvas;

    [Header("Win")]
    public ScaleObject scalePlayer;

    [Header("Lose")]
    public float dieScale;
    public float dieSpeed;

    [Header("Scale")]
    public float scaleDuration;
    public AnimationCurve scaleCurve;
    public float littleScale;

    [Header("Astronaut")]
    public GameObject astronautExplosion;

    public AudioSource sputnikSource;

    [Header("References")]
    public GameObject weapon;
    public GameObject tomVisual;
    public Weapon playerWeapon;

    [Header("Colliders")]
    public Collider2D[] colliders;

    [Header("Effects")]
    public GameObject[] extraCoinExplosions;

    //Privates
    private bool god;
    private bool freeze;
    private bool isLittle;
    private GameManager gameManager;
    /// <summary>
    /// Saved by FreezePlayer and put back by RestorePlayer.
    /// </summary>
    private Vector2 pauseVelocity;
    private float internalDuration;
    private Animator[] animators;
    private SpriteRenderer[] renderers;
    private bool winState;
    private bool loseState;
    private Vector3 defaultScale;
    /// <summary>
    /// 0 normal size, 1 shrinking, 2 held little, 3 regrowing; Update only animates states 1 and 3.
    /// </summary>
    private int scaleState;
    private float scaleCounter;
    private float littleCounter;
    /// <summary>
    /// When it is not above zero, Update never counts little mode down, so it lasts until
    /// SetDefault is called.
    /// </summary>
    private float littleDuration;
    private float currentMovementX;
    /// <summary>
    /// True during the two-second cooldown of the sputnik sound.
    /// </summary>
    private bool canSound;
    /// <summary>
    /// Set once a death is triggered; it blocks further collision handling and every Play*
    /// animation or voice call.
    /// </summary>
    private bool detectedDead;

    private float damageCounter;

    /// <summary>
    /// -1 means no blink cycle; 0 to 6 alternate hidden and visible phases; reaching 7 ends the
    /// cycle.
    /// </summary>
    private int damageState = -1;
    /// <summary>
    /// 0 idle, 1 requested, 2 and 3 waiting frames, 4 restores a dynamic body.
    /// </summary>
    private int needKinematic;

    #endregion

    #region Properties
    /// <summary>
    /// Fetches GameManager lazily in case it is read before Start, then returns the active skin's
    /// animator, which Start must have cached.
    /// </summary>
    public Animator anim {
        get {
            if (!gameManager)
                gameManager = GameManager.Instance;

            return animators[gameManager.activeSkin];
        }
    }

    public bool IsGod {
        get {
            return god;
        }
    }

    public bool IsLittle {
        get {
            return isLittle;
        }
    }

    /// <summary>
    /// Fraction of little mode elapsed; for example, 5 s into UseLittle(20) gives 0.25.
    /// </summary>
    public float LittleNormalizedTime {
        get {
            return littleCounter / littleDuration;
        }
    }

    /// <summary>
    /// Horizontal target velocity chosen in the last GAME physics step, not the rigidbody's actual
    /// velocity.
    /// </summary>
    public float movementX {
        get {
            return currentMovementX;
        }
    }
    #endregion

    #region Methods
    void Start() {
        gameManager = GameManager.Instance;

        animators = new Animator[skins.Length];
        renderers = new SpriteRenderer[skins.Length];

        for (int i = 0; i < animators.Length; i++) {
            // Each skin is activated while its Animator and SpriteRenderer are cached; UpdateSkin
            // then deactivates all but the active one.
            skins[i].SetActive(true);
            animators[i] = skins[i].GetComponent<Animator>();
            renderers[i] = skins[i].GetComponent<SpriteRenderer>();
        }

        // Captured before any shrinking, so it serves as the full-size end of both scale lerps.
        defaultScale = transform.localScale;
        UpdateSkin();
    }

    /// <summary>
    /// Call after changing the transform's scale elsewhere, so that regrowing returns to the new
    /// size.
    /// </summary>
    public void UpdateDefaultScale() {
        defaultScale = transform.localScale;
    }

    void FixedUpdate() {

        // Without freeze, or outside GAME, the scale eases back toward 1, so normal speed returns
        // gradually instead of at once.
        if (freeze && gameplay.state == GameplayManager.GameplayStates.GAME)
            Time.timeScale = Mathf.Lerp(Time.timeScale, freezeTimeScale, Time.deltaTime * 2f);
        else
            Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, Time.deltaTime * 2f);

        // Lose state skips all steering here; Update drives the lose drift instead.
        if (!loseState) {
            if (!winState) {
                switch (gameplay.state) {
                    case GameplayManager.GameplayStates.GAME:

                        if (ProjectManager.debug)
                            GodModeInput();

                        //Movimento do personagem
                        Vector2 nextVelocity = Vector2.down * backSpeed;

                        bool mobile = false;

                        // Any touch marks the step as mobile and ignores the keyboard; a
                        // stationary first touch leaves the target at the drift.
                        if (Input.touchCount > 0) {
                            mobile = true;

                            //Weapon
                            if (Input.touches.Length > 1) {
                                // A second finger starting a touch fires the weapon, while the
                                // first finger steers.
                                if (Input.touches[1].phase == TouchPhase.Began)
                                    playerWeapon.Shot();
                            }

                            if (Input.touches[0].phase == TouchPhase.Moved) {
                                // Target follows the finger's drag; a delta of (10, 0) with
                                // androidSpeed 0.5 gives a target of (5, 0).
                                nextVelocity = Input.touches[0].deltaPosition * androidSpeed;
                            }
                        }


                        //Aplica movimento
                        if (mobile) {
                            // The fraction smoothDeltaTime * moveLerp is clamped by Vector2.Lerp,
                            // so values of 1 or more jump straight to the target.
                            rb.velocity = Vector2.Lerp(
                                rb.velocity,
                                nextVelocity,
                                Time.smoothDeltaTime * moveLerp);
                        }
                        else {
                            // A held key snaps the velocity to the keyboard axes times
                            // desktopSpeed; with no key it eases back to the downward drift.
                            Vector2 axes = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
                            // GetAxis returns smoothed values, so the velocity still ramps for a
                            // few frames after a key is pressed or released.
                            if (axes.magnitude != 0f) {
                                nextVelocity = axes * desktopSpeed;
                                rb.velocity = nextVelocity;
                            }
                            else {
                                rb.velocity = Vector2.Lerp(
                                    rb.velocity,
                                    nextVelocity,
                                    Time.deltaTime * backLerp);
                            }
                        }

                        // Applied after both branches; keys (1, 1) with desktopSpeed 10 give a
                        // magnitude of about 14.1, which is cut to clampSpeed if smaller.
                        rb.velocity = Vector2.ClampMagnitude(rb.velocity, clampSpeed);

                        //Flip
                        if (nextVelocity.x < 0)
                            SetFlip(true);
                        else if (nextVelocity.x > 0)
                            SetFlip(false);
                        else {
                            // With no horizontal target, tilting skins ease back to an upright z
                            // rotation, and sprite-flip skins keep their last flip.
                            if (gameManager.activeSkin >= 3) {
                                Vector3 euler = transform.localRotation.eulerAngles;
                                euler.z = 0;
                                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(euler), Time.deltaTime * rotateSpeed);
                            }
                        }


                        // Stored for movementX; zero whenever the drift alone drives the body.
                        currentMovementX = nextVelocity.x;

                        break;
                    default:
                        // Any non-GAME gameplay state holds the body still.
                        rb.velocity = Vector2.zero;
                        break;
                }
            }
            else {
                //Estado de win
                Vector3 toCup = cupTrans.position - transform.position;

                // Beyond one unit, velocity points at the cup at unit speed; within it, velocity
                // decays slowly toward zero.
                if (toCup.magnitude < 1f) {
                    rb.velocity = Vector2.Lerp(rb.velocity, Vector2.zero, Time.deltaTime / 2f);
                }
                else {
                    rb.velocity = toCup.normalized;
                }
            }
        }

        // Angular velocity is cleared every step, so contacts never spin the body; rotation
        // changes only through the transform.
        rb.angularVelocity = 0f;
    }

    void Update() {

        // After SetLose, backSpeed is 0, so the body eases to a stop while its scale grows until x
        // reaches dieScale, the growth rate itself rising by 10 per second.
        if (loseState) {
            rb.velocity = Vector2.Lerp(rb.velocity, Vector2.down * backSpeed, Time.deltaTime);

            if (transform.localScale.x < dieScale) {
                transform.localScale += Vector3.one * Time.deltaTime * dieSpeed;
                dieSpeed += Time.deltaTime * 10f;
            }
        }

        switch (scaleState) {
            case 1://Encolhendo
                // Shrinks from defaultScale toward a uniform littleScale along scaleCurve, with
                // scaleCounter / scaleDuration running from 0 to 1.
                transform.localScale = Vector3.Lerp(defaultScale, Vector3.one * littleScale, scaleCurve.Evaluate(scaleCounter / scaleDuration));
                scaleCounter += Time.deltaTime;

                if (scaleCounter >= scaleDuration) {
                    // State 2 holds the little size and needs no work each frame.
                    scaleState = 2;
                    scaleCounter = 0f;
                }
                break;
            case 3://Voltando ao tamanho normal
                transform.localScale = Vector3.Lerp(Vector3.one * littleScale, defaultScale, scaleCurve.Evaluate(scaleCounter / scaleDuration));
                scaleCounter += Time.deltaTime;

                if (scaleCounter >= scaleDuration) {
                    // Regrowing ends in state 0, which lets a new shrink start cleanly.
                    scaleState = 0;
                    scaleCounter = 0f;
                }
                break;
        }

        // Timed little mode: once littleDuration seconds pass, SetDefault starts the regrow; the
        // LittlePickup lasts 20 seconds.
        if (isLittle) {
            if (littleDuration > 0) {
                littleCounter += Time.deltaTime;

                if (littleCounter >= littleDuration) {
                    SetDefault();
                }
            }
        }

        // The body turns kinematic on the frame after the request and stays so for three more
        // Update calls, then becomes dynamic again.
        switch (needKinematic) {
            case 1:
                rb.isKinematic = true;
                needKinematic = 2;

                break;
            case 2:
            case 3:
                needKinematic++;
                break;
            case 4:
                rb.isKinematic = false;
                needKinematic = 0;
                break;
        }

        // Advances the blink cycle once per frame.
        UpdateDamage();
    }

    public void EnableUltraGod() {
        ultraGod = true;
    }

    /// <summary>
    /// Only records the request; Update applies it on its next run.
    /// </summary>
    public void SetKinematic() {
        needKinematic = 1;
    }

    /// <summary>
    /// Leaves littleDuration unchanged, so a duration from an earlier call stays in effect.
    /// </summary>
    public void SetLittle() {
        miniatureSource.Play();

        scaleState = 1;
        scaleCounter = 0f;

        isLittle = true;
        littleCounter = 0f;
    }

    /// <summary>
    /// Pickup path: no stock check and no charge spent, and it restarts the shrink even if the
    /// player is already little.
    /// </summary>
    public void UseLittle(float duration) {
        SetLittle();

        littleDuration = duration;
    }

    /// <summary>
    /// Spends one stored little charge, but a count of exactly 9999999 is never decremented; it
    /// does nothing while already little or with no charges.
    /// </summary>
    public void SetLittle(float duration) {
        if (gameManager.totalLittle > 0 && !isLittle) {
            if (gameManager.totalLittle != 9999999) {
                gameManager.totalLittle--;
            }

            SetLittle();

            littleDuration = duration;
        }
    }

    /// <summary>
    /// Regrowth always starts from littleScale, so calling it mid-shrink snaps the size to
    /// littleScale first.
    /// </summary>
    public void SetDefault() {
        scaleState = 3;
        scaleCounter = 0f;

        isLittle = false;
        littleCounter = 0f;
    }

    /// <summary>
    /// Zeroing backSpeed makes the lose drift in Update ease to a standstill.
    /// </summary>
    public void SetLose() {
        loseState = true;
        backSpeed = 0f;

        gameplay.interfaceManager.UpdateCoinsUI();
    }

    /// <summary>
    /// Skins at index 3 and above tilt toward -maxDegrees or +maxDegrees; lower skins flip every
    /// renderer and shift the active collider 0.2 units left when facing left.
    /// </summary>
    void SetFlip(bool value) {

        if (gameManager.activeSkin >= 3) {

            Vector3 euler = transform.localRotation.eulerAngles;

            euler.z = value ? -maxDegrees : maxDegrees;

            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(euler), Time.deltaTime * rotateSpeed);
        }
        else {

            for (int i = 0; i < renderers.Length; i++)
                renderers[i].flipX = value;

            if (value)
                colliders[gameManager.activeSkin].transform.localPosition = new Vector3(-0.2f, 0f, 0f);
            else
                colliders[gameManager.activeSkin].transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Pickup variant: no stock check and no save; cancelling a pending DisableGod restarts the
    /// full godDuration.
    /// </summary>
    public void UseShield() {
        god = true;
        shield.SetShield();

        gameplay.interfaceManager.UpdateSunriseUI();

        if (IsInvoking("DisableGod"))
            CancelInvoke("DisableGod");

        Invoke("DisableGod", godDuration);
    }

    /// <summary>
    /// Stock-consuming variant, refused while freeze is on; it saves right after spending the
    /// charge.
    /// </summary>
    public void Shield() {
        if (gameManager.totalSunrise > 0 && !freeze) {
            god = true;

            if (gameManager.totalSunrise != 9999999) {
                gameManager.totalSunrise--;
            }

            gameManager.SaveData();

            shield.SetShield();

            gameplay.interfaceManager.UpdateSunriseUI();

            if (IsInvoking("DisableGod"))
                CancelInvoke("DisableGod");

            Invoke("DisableGod", godDuration);
        }
    }

    /// <summary>
    /// Pickup-style variant with no stock check; it also lasts godDuration.
    /// </summary>
    public void UseFreeze() {
        freeze = true;
        freezeShield.SetShield();

        gameplay.interfaceManager.UpdateFreezeUI();

        if (IsInvoking("DisableFreeze"))
            CancelInvoke("DisableFreeze");

        Invoke("DisableFreeze", godDuration);
    }

    /// <summary>
    /// Refused while freeze or god is on, so stock-based shield and freeze refuse to start while
    /// the other is active.
    /// </summary>
    public void Freeze() {
        if (gameManager.totalFreeze > 0 && !freeze && !god) {
            freeze = true;

            if (gameManager.totalFreeze != 9999999) {
                gameManager.totalFreeze--;
            }

            gameManager.SaveData();

            freezeShield.SetShield();

            gameplay.interfaceManager.UpdateFreezeUI();

            if (IsInvoking("DisableFreeze"))
                CancelInvoke("DisableFreeze");

            Invoke("DisableFreeze", godDuration);
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the string lookups in UseFreeze and
    /// Freeze.
    /// </summary>
    public void DisableFreeze() {
        freeze = false;
        freezeShield.DisableShield();
    }

    /// <summary>
    /// Called by name through Invoke from UseShield and Shield.
    /// </summary>
    public void DisableGod() {
        god = false;
        shield.DisableShield();
    }

    /// <summary>
    /// Only Collect-tagged objects count; their kind comes from name substrings checked in order:
    /// CoinExtra, Astronaut, Diamond, SunrisePickup, LittlePickup, then exactly "LittleCoin", and
    /// anything else is a normal coin.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Collect") {
            if (gameManager.sound == 1) {
                // A fresh AudioSource per coin lets overlapping coin sounds play at once; it
                // copies coinSource's distance settings and is destroyed 0.1 s after its clip
                // ends.
                AudioSource source = coinSource.gameObject.AddComponent<AudioSource>();
                source.clip = coinClips[Random.Range(0, coinClips.Length)];
                source.dopplerLevel = 0f;
                source.maxDistance = coinSource.maxDistance;
                source.minDistance = coinSource.minDistance;
                source.spatialBlend = coinSource.spatialBlend;
                source.Play();

                Destroy(source, source.clip.length + 0.1f);
            }

            GameObject text = null;
            // Picked for every pickup, but it is used only for green coins, where it selects the
            // amount, explosion and special text together.
            int index = Random.Range(0, ProjectManager.greenCoinAmounts.Length);

            if (other.gameObject.name.Contains("CoinExtra")) {
                if (extraCoinExplosions[index] != null) {
                    GameObject explosion = Instantiate(extraCoinExplosions[index], other.transform.position, Quaternion.identity);
                    Destroy(explosion, 2);
                }

                text = Instantiate(specialScoreText[index], other.transform.position, Quaternion.identity);
            }
            else {
                text = Instantiate(scoreText, other.transform.position, Quaternion.identity);
            }

            // Gives instances of the special prefabs the same name as the base score text.
            text.name = scoreText.name;
            // Parents without keeping the world position, so the next line puts the text back at
            // the pickup's position.
            text.transform.SetParent(worldCanvas, false);
            text.transform.position = other.transform.position;
            ScoreText scoreTextClass = text.GetComponent<ScoreText>();

            if (other.gameObject.name.Contains("CoinExtra")) {
                scoreTextClass.SetText(ProjectManager.greenCoinAmounts[index]);
                gameplay.AddCoins(ProjectManager.greenCoinAmounts[index]);
                scoreTextClass.SetSpecial();
                // Moves the special label to x 0 while keeping its y and z.
                scoreTextClass.special.transform.position = new Vector3(0f, scoreTextClass.special.transform.position.y, scoreTextClass.special.transform.position.z);

                other.GetComponent<CoinExtra>().Collect();
            }
            else if (other.gameObject.name.Contains("Astronaut")) {
                gameplay.AddCoins(ProjectManager.astronautAmount);
                scoreTextClass.SetText(ProjectManager.astronautAmount);

                GameObject explosion = Instantiate(astronautExplosion, other.transform.position, Quaternion.identity);
                explosion.name = astronautExplosion.name;
                Destroy(explosion, 2.5f);

                other.GetComponent<Astronaut>().Collect();

                // Removing the box collider stops the astronaut from triggering again.
                BoxCollider2D box = other.GetComponent<BoxCollider2D>();

                if (box)
                    Destroy(box);
            }
            else if (other.gameObject.name.Contains("Diamond")) {
                gameplay.AddCoins(ProjectManager.surprise_Prize);
                scoreTextClass.SetText(ProjectManager.surprise_Prize);
                scoreTextClass.SetSpecial();
                scoreTextClass.special.transform.position = new Vector3(0f, scoreTextClass.special.transform.position.y, scoreTextClass.special.transform.position.z);

                GameObject explosion = Instantiate(extraCoinExplosions[extraCoinExplosions.Length - 1], other.transform.position, Quaternion.identity);
                Destroy(explosion, 2);

                // Diamond stock is decremented here without a save.
                gameManager.totalSurprise--;

                other.GetComponent<Coin>().Collect();
            }
            else if (other.gameObject.name.Contains("SunrisePickup")) {
                other.GetComponent<CoinExtra>().Collect();
                UseShield();

                // Power pickups show no score, so their spawned text is removed at once.
                Destroy(text);
            }
            else if (other.gameObject.name.Contains("LittlePickup")) {
                other.GetComponent<CoinExtra>().Collect();
                UseLittle(20f);

                Destroy(text);
            }
            else if (other.gameObject.name != "LittleCoin") {
                scoreTextClass.SetText(ProjectManager.coinAmount);
                // The text's own sound is muted because the coin clip has already played.
                scoreTextClass.GetComponent<AudioSource>().mute = true;
                gameplay.AddCoins(ProjectManager.coinAmount);

                gameplay.CountCoin();

                // Falls back to CoinExtra when the object has no Coin component.
                Coin coin = other.GetComponent<Coin>();

                if (coin)
                    coin.Collect();

                else {
                    CoinExtra coin2 = other.GetComponent<CoinExtra>();

                    if (coin2)
                        coin2.Collect();
                }
            }
            else {
                // LittleCoin awards nothing and counts nothing; its text object stays without a
                // SetText call.
                other.GetComponent<CoinExtra>().Collect();
            }
        }

    }

    /// <summary>
    /// Clears tilt left by a rotating skin, then enables only the active skin and its collider.
    /// </summary>
    public void UpdateSkin() {
        for (int i = 0; i < skins.Length; i++) {
            skins[i].transform.rotation = Quaternion.identity;
        }

        transform.rotation = Quaternion.identity;

        //Disable all skins
        for (int i = 0; i < skins.Length; i++) {
            skins[i].SetActive(false);
        }

        //Enable current skin
        skins[gameManager.activeSkin].SetActive(true);

        //Disable all colliders
        for (int i = 0; i < colliders.Length; i++) {
            colliders[i].enabled = false;
        }

        //Enable current collider
        colliders[gameManager.activeSkin].enabled = true;
    }

    /// <summary>
    /// Every Play* method does nothing once detectedDead is set.
    /// </summary>
    public void PlayOhOh() {
        if (!detectedDead) {
            anim.SetTrigger("OhOh");

            tomSource.clip = tomSounds[(int)TomSound.CAUTION];
            tomSource.Play();
        }
    }
    public void PlayHit() {
        if (!detectedDead) {
            anim.SetTrigger("Hit");
        }
    }

    /// <summary>
    /// Fires the same Hit trigger as PlayHit.
    /// </summary>
    public void PlayHide() {
        if (!detectedDead) {
            anim.SetTrigger("Hit");
        }
    }

    public void PlayCrash() {
        if (!detectedDead) {
            anim.SetTrigger("Crash");
        }
    }

    public void PlayYuhu() {
        if (!detectedDead) {
            anim.SetTrigger("Talk");

            tomSource.clip = tomSounds[(int)TomSound.YUHU];
            tomSource.Play();
        }
    }
    public void PlayWhat() {
        if (!detectedDead) {
            anim.SetTrigger("Talk");

            tomSource.clip = tomSounds[(int)TomSound.WHAT];
            tomSource.Play();
        }
    }

    public void PlayCheckpoint() {
        if (!detectedDead) {
            anim.SetTrigger("Talk");

            tomSource.clip = tomSounds[(int)TomSound.CHECKPOINT];
            tomSource.Play();
        }
    }

    void GodModeInput() {


    }

    /// <summary>
    /// PlanetaKill tags (excluding names containing TomBullet) and Monkey tags are hazards; with no
    /// shield they kill, or under ultraGod they start the blink cycle instead.
    /// </summary>
    void OnCollisionEnter2D(Collision2D other) {
        if (!detectedDead) {
            if (other.gameObject.tag == "PlanetaKill" && !other.gameObject.name.Contains("TomBullet")) {
                if (other.gameObject.name.Contains("Planet")) {
                    if (!god) {
                        if (ultraGod) {
                            if (damageState == -1) {
                                damageState = 0;
                                damageCounter = 0;

                                tomVisual.SetActive(false);
                                weapon.SetActive(false);
                            }
                        }
                        else {
                            // Picks Die with a 70% chance and Die2 otherwise.
                            float chance = Random.Range(0f, 100f);

                            if (chance < 70)
                                anim.SetTrigger("Die");
                            else
                                anim.SetTrigger("Die2");

                            gameplay.DeathPlanet();
                            // From here on, collisions and voice calls are ignored.
                            detectedDead = true;
                        }
                    }
                }
                else {
                    if (other.gameObject.name.Contains("Sputnik")) {
                        // With the shield up the sputnik is destroyed; without it and without
                        // ultraGod it only plays a sound, never a death.
                        if (god) {
                            Destroy(other.gameObject);
                        }
                        else {
                            if (damageState == -1 && ultraGod) {
                                damageState = 0;
                                damageCounter = 0;

                                tomVisual.SetActive(false);
                                weapon.SetActive(false);
                            }

                            // canSound limits the sputnik clip to once every two seconds, and
                            // ResetCanSound clears it.
                            if (!canSound) {
                                sputnikSource.Play();
                                canSound = true;
                                Invoke("ResetCanSound", 2);
                            }
                        }

                    }
                    else {
                        // The hazard is removed even if the player then dies; substring order
                        // matters, so a name holding both Bullet and Missile takes the Bullet
                        // branch.
                        if (other.gameObject.name.Contains("Bullet")) {
                            Destroy(other.gameObject);
                        }
                        else if (other.gameObject.name.Contains("Missile")) {
                            other.gameObject.GetComponent<Missile>().DestroyMissile();
                        }
                        else if (other.gameObject.name.Contains("PopCorn")) {
                            other.gameObject.GetComponent<PopCorn>().ExplodePopCorn();
                        }
                        else if (other.gameObject.name.Contains("Candy")) {
                            other.gameObject.GetComponent<Candy>().ExplodeCandy();
                        }

                        // Checks this object's own name for Satellite, not the other object's
                        // name.
                        if (!god && !gameObject.name.Contains("Satellite")) {
                            if (ultraGod) {
                                if (damageState == -1) {
                                    damageState = 0;
                                    damageCounter = 0;

                                    tomVisual.SetActive(false);
                                    weapon.SetActive(false);
                                }
                            }
                            else {
                                float chance = Random.Range(0f, 100f);

                                if (chance < 70)
                                    anim.SetTrigger("Die");
                                else
                                    anim.SetTrigger("Die2");

                                gameplay.DeathPlanet();
                                detectedDead = true;
                            }
                        }
                    }
                }
            }
            else if (other.gameObject.tag == "Monkey") {
                // Monkey contact follows the same kill-or-blink rule as planets.
                if (!god) {
                    if (ultraGod) {
                        if (damageState == -1) {
                            damageState = 0;
                            damageCounter = 0;

                            tomVisual.SetActive(false);
                            weapon.SetActive(false);
                        }
                    }
                    else {
                        float chance = Random.Range(0f, 100f);

                        if (chance < 70)
                            anim.SetTrigger("Die");
                        else
                            anim.SetTrigger("Die2");

                        gameplay.DeathPlanet();

                        detectedDead = true;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Each damageDuration step advances the state: 0 hidden, 1 visible, 2 hidden, and so on to 6
    /// hidden, then 7 shows the player and resets to -1; with damageDuration 0.2 the cycle lasts
    /// 1.4 s, and no new cycle can start before it ends.
    /// </summary>
    void UpdateDamage() {
        if (damageState != -1) {
            damageCounter += Time.deltaTime;

            if (damageCounter >= damageDuration) {
                damageCounter = 0;
                damageState++;

                switch (damageState) {
                    case 2:
                    case 4:
                    case 6:
                        tomVisual.SetActive(false);
                        weapon.SetActive(false);
                        break;
                    case 1:
                    case 3:
                    case 5:
                        tomVisual.SetActive(true);
                        weapon.SetActive(true);
                        break;
                    case 7:
                        tomVisual.SetActive(true);
                        weapon.SetActive(true);
                        damageState = -1;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Called by name through Invoke two seconds after a sputnik sound.
    /// </summary>
    void ResetCanSound() {
        canSound = false;
    }

    /// <summary>
    /// Calling it twice saves the zero velocity, so RestorePlayer would then restore zero.
    /// </summary>
    public void FreezePlayer() {
        pauseVelocity = rb.velocity;
        rb.velocity = Vector2.zero;
    }

    /// <summary>
    /// From the next physics step, FixedUpdate steers toward cupTrans instead of reading input.
    /// </summary>
    public void SetWin() {
        winState = true;
        scalePlayer.enabled = true;
    }

    public void RestorePlayer() {
        rb.velocity = pauseVelocity;
    }
    #endregion
}
