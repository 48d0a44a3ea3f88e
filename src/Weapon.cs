/*
 * Drives the player's gun. One WeaponElement per skin, chosen by GameManager.activeSkin, slides
 * its base between two anchor points and spawns bullets while GameManager.totalBullets lasts.
 * weaponState runs a small state machine: 0 stowed at PositionA, 1 sliding out, 2 deployed at
 * PositionB, 3 sliding back. EnableWeapon and DisableWeapon only start transitions, and Update
 * advances them each frame, while skins 4 and 5 snap between states without sliding. Shot fires
 * only in state 2, and the weapon retracts itself once the count reaches zero.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {

	[System.Serializable]
	public class WeaponElement{
		[Header("Bullet")]
		public Vector2 velocity;
		[Header("References")]
		public Transform weaponTrans;
		private Transform baseTrans;
		private Transform canonTrans;
		private Transform[] sourceBullet;
		private Transform positionA;
		private Transform positionB;
		
		/// <summary>
		/// Must run before any property below is read, since it resolves all child references. Each
		/// child of the canon becomes one muzzle, so a canon with two children fires two bullets
		/// per shot. The base starts at PositionA, the stowed pose.
		/// </summary>
		public void Initialize () {
			positionA = weaponTrans.FindChild("Weapon_PositionA");
			positionB = weaponTrans.FindChild("Weapon_PositionB");
			baseTrans = weaponTrans.FindChild("Weapon_Base");
			canonTrans = baseTrans.FindChild("Weapon_Canon");
			
			sourceBullet = new Transform[canonTrans.childCount];
			for(int i = 0; i < sourceBullet.Length; i++) {
				sourceBullet[i] = canonTrans.GetChild(i);
			}
			
			baseTrans.position = positionA.position;
		}
		
		
		public Transform WeaponTrans {
			get {
				return weaponTrans;
			}
		}

		public Transform BaseTrans {
			get {
				return baseTrans;
			}
		}

		public Transform CanonTrans {
			get {
				return canonTrans;
			}
		}

		public Transform[] SourceBullet {
			get {
				return sourceBullet;
			}
		}

		public Transform PositionA {
			get {
				return positionA;
			}
		}

		public Transform PositionB {
			get {
				return positionB;
			}
		}
		
		
	}
	
	[Header("Settings")]
	public GameObject bulletPrefab;
	public WeaponElement[] elements;

	[Header("Motion")]
	public AnimationCurve motionCurve;
	public float motionDuration;


	[Header("Audio")]
	public AudioSource weaponSource;

	[Header("References")]
	public PlayerMovement playerMovement;

	[Header("References")]
	public GameObject disableWeaponTrigger;

	[Header("Bullet")]
	public GameplayManager gameplayManager;
	public Transform worldCanvas;

	/// <summary>
	/// 0 stowed, 1 extending, 2 deployed, 3 retracting.
	/// </summary>
	private int weaponState;
	private float timeCounter;
	private GameManager gameManager;
	private bool purchased;


	void Start () {
		
		gameManager = GameManager.Instance;

		if(!playerMovement) {
			playerMovement = transform.parent.GetComponent<PlayerMovement>();
		}

		// Every element is initialized, not only the active skin's, because Update moves every
		// element's base in states 1 and 3.
		for(int i = 0; i < elements.Length; i++) {
			elements[i].Initialize ();
		}

		for(int i = 0; i < elements.Length; i++) {
			elements[i].WeaponTrans.gameObject.SetActive(false);
		}
		// elements is indexed by activeSkin, so it needs an entry for every skin value GameManager
		// can hold.
		elements[gameManager.activeSkin].WeaponTrans.gameObject.SetActive(true);

		if(gameManager.totalBullets > 0) {
			EnableWeapon();
		}
	}
	
	void Update () {

		// Keyboard shortcuts: Q deploys, Space fires, E retracts.
		if(Input.GetKeyDown(KeyCode.Q)) {
			EnableWeapon();

		} else if(Input.GetKeyDown(KeyCode.Space)) {
			Shot();

		} else if (Input.GetKeyDown(KeyCode.E)) {
			DisableWeapon();
		}

		// Re-applied every frame: only the active skin's weapon is shown, and only while
		// ammunition remains.
		for(int i = 0; i < elements.Length; i++) {
			elements[i].WeaponTrans.gameObject.SetActive(false);
		}
		elements[gameManager.activeSkin].WeaponTrans.gameObject.SetActive(gameManager.totalBullets > 0);

		// Skins 3 and 5 keep their scale. The others mirror the weapon horizontally to face the
		// sign of movementX, and leave it unchanged when movementX is zero.
		if(gameManager.activeSkin != 5 && gameManager.activeSkin != 3) {
			if(playerMovement.movementX > 0 && transform.localScale.x < 0) {
				Vector3 _localScale = transform.localScale;
				_localScale.x *= -1;
				transform.localScale = _localScale;
			} else if(playerMovement.movementX < 0 && transform.localScale.x > 0) {
				Vector3 _localScale = transform.localScale;
				_localScale.x *= -1;
				transform.localScale = _localScale;
			}
		}

		switch (weaponState) {

		case 0:
			elements[gameManager.activeSkin].BaseTrans.position = elements[gameManager.activeSkin].PositionA.position;
			// While the weapon is stowed with ammunition, EnableWeapon is called again each frame,
			// so gaining bullets deploys the weapon automatically.
			if(gameManager.totalBullets > 0) {
				EnableWeapon();
			}
			break;
		case 1:
			for(int i = 0; i < elements.Length; i++) {
				elements[i].WeaponTrans.gameObject.SetActive(false);
			}
			elements[gameManager.activeSkin].WeaponTrans.gameObject.SetActive(true);
			for(int i = 0; i < elements.Length; i++) {
				// Progress is timeCounter / motionDuration passed through motionCurve. For
				// example, with motionDuration 0.5 and 0.25 s elapsed, the curve is sampled at
				// 0.5. When time runs out, the bases are snapped to PositionB, so the curve's
				// final value does not decide the resting pose.
				elements[i].BaseTrans.position = Vector3.Lerp(elements[i].PositionA.position, elements[i].PositionB.position, motionCurve.Evaluate(timeCounter / motionDuration));
			}
			timeCounter += Time.deltaTime;
			if(timeCounter >= motionDuration) {
				timeCounter = 0;
				weaponState = 2;
				for(int i = 0; i < elements.Length; i++) {
					elements[i].BaseTrans.position = elements[i].PositionB.position;
				}
			}
			
			break;
		case 2:
			for(int i = 0; i < elements.Length; i++) {
				elements[i].WeaponTrans.gameObject.SetActive(false);
			}
			elements[gameManager.activeSkin].WeaponTrans.gameObject.SetActive(true);
			elements[gameManager.activeSkin].BaseTrans.position = elements[gameManager.activeSkin].PositionB.position;
			if(gameManager.totalBullets <= 0) {
				DisableWeapon();
			}
			break;
		case 3:
			for(int i = 0; i < elements.Length; i++) {
				elements[i].WeaponTrans.gameObject.SetActive(false);
			}
			elements[gameManager.activeSkin].WeaponTrans.gameObject.SetActive(true);
			for(int i = 0; i < elements.Length; i++) {
				// Same interpolation as state 1, from PositionB back to PositionA, ending in state
				// 0.
				elements[i].BaseTrans.position = Vector3.Lerp(elements[i].PositionB.position, elements[i].PositionA.position, motionCurve.Evaluate(timeCounter / motionDuration));
			}
			timeCounter += Time.deltaTime;
			if(timeCounter >= motionDuration) {
				timeCounter = 0;
				weaponState = 0;
				for(int i = 0; i < elements.Length; i++) {
					elements[i].BaseTrans.position = elements[i].PositionA.position;
				}
			}
			
			break;
		}
		
	}

	public void EnableWeapon () {

		// Skins 4 and 5 deploy instantly at PositionB instead of sliding out.
		if(gameManager.activeSkin == 4 || gameManager.activeSkin == 5) {
			weaponState = 2;
			timeCounter = 0;
			elements[gameManager.activeSkin].BaseTrans.position = elements[gameManager.activeSkin].PositionB.position;
			for(int i = 0; i < elements.Length; i++) {
				elements[i].WeaponTrans.gameObject.SetActive(false);
			}
			elements[gameManager.activeSkin].WeaponTrans.gameObject.SetActive(true);

		} else {
			timeCounter = 0;
			weaponState = 1;
		}
	}

	public void DisableWeapon () {
		// For skins 4 and 5, every weapon is hidden and the state drops straight to 0. The other
		// skins start the slide back in state 3.
		if(gameManager.activeSkin == 4 || gameManager.activeSkin == 5) {
			for(int i = 0; i < elements.Length; i++) {
				elements[i].WeaponTrans.gameObject.SetActive(false);
			}
			weaponState = 0;
			timeCounter = 0;
		} else {
			timeCounter = 0;
			weaponState = 3;
		}
	}

	public void AddBullets (int amount) {
		// purchased reflects the count before adding. With 0 bullets and an amount of 10,
		// purchased is false and disableWeaponTrigger becomes active. With bullets already held,
		// the trigger is hidden.
		purchased = (gameManager.totalBullets > 0);
		disableWeaponTrigger.SetActive(!purchased);
		gameManager.totalBullets += amount;
	}

	public void RemoveWeapon () {
		gameManager.totalBullets = 0;
		DisableWeapon();
	}
	
	public void Shot(){
		if(weaponState == 2 && gameManager.totalBullets > 0){
            // A count of exactly 9999999 is never decremented, so that value never runs out.
            if(gameManager.totalBullets != 9999999) {
                gameManager.totalBullets--;
            }
			for(int i = 0; i < elements[gameManager.activeSkin].SourceBullet.Length; i++) {
				GameObject _bulletGO = Instantiate(bulletPrefab, elements[gameManager.activeSkin].SourceBullet[i].position, Quaternion.identity);
				_bulletGO.name = bulletPrefab.name;

				// x is negated when the weapon is mirrored, so bullets travel the way it faces.
				Vector2 _velocity = elements[gameManager.activeSkin].velocity;
				if(transform.localScale.x < 0) {
					_velocity.x = -_velocity.x;
				}
				_bulletGO.GetComponent<Rigidbody2D>().velocity = _velocity;

				Collider2D _bulletCol = _bulletGO.GetComponent<Collider2D>();
				// Each bullet ignores every player collider, so it cannot hit the shooter at
				// spawn.
				for(int c = 0; c < playerMovement.colliders.Length; c++) {
					Physics2D.IgnoreCollision(_bulletCol, playerMovement.colliders[c]);
				}

				TomBullet _tomBullet = _bulletGO.GetComponent<TomBullet>();
				if(_tomBullet) {
					_tomBullet.Initialize(gameplayManager, worldCanvas);
				}

				// Bullets fired with vertical velocity are turned 90 degrees.
				if(elements[gameManager.activeSkin].velocity.y != 0) {
					_bulletGO.transform.Rotate(0, 0, 90);
				}

				weaponSource.Play();
				Destroy (_bulletGO, 5);
			}
			if(gameManager.totalBullets <= 0) {
				DisableWeapon();
			}
		}
	}

	/// <summary>
	/// True only when deployed with ammunition left, the same condition Shot requires.
	/// </summary>
	public bool WeaponEnabled {
		get {
			return (weaponState == 2 && gameManager.totalBullets > 0);
		}
	}
	
}
