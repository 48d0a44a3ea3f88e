/*
 * Projectile fired by Weapon that, on its first 2D collision, spawns an explosion effect and
 * destroys itself. When the hit object's name matches one of the recognized target names, it also
 * awards coins through GameplayManager and removes or hides the target. Initialize must run before
 * any rewarding hit, since GiveCoins uses the manager and world canvas it stores; Weapon.Shot
 * calls it right after spawning the bullet.
 */
using UnityEngine;

public class TomBullet : MonoBehaviour {

	public GameObject explosion;
	public GameObject coinText;
	public int coinsReward;
	private GameplayManager manager;
	private Transform worldCanvas;

	public void Initialize (GameplayManager m, Transform w) {
		manager = m;
		worldCanvas = w;
	}

	/// <summary>
	/// Adds coinsReward to the score and shows a floating number at the hit point that lives for 5
	/// seconds. SetParent with false keeps the local values from instantiation, so the world
	/// position is assigned again afterwards.
	/// </summary>
	private void GiveCoins (Vector2 position) {
		manager.AddCoins(coinsReward);
		GameObject _effect = Instantiate(coinText, position, Quaternion.identity);
		_effect.name = coinText.name;
		_effect.transform.SetParent(worldCanvas, false);
		_effect.transform.position = position;
		ScoreText _score = _effect.GetComponent<ScoreText>();
		if(_score) {
			_score.SetText(coinsReward);
		}
		Destroy(_effect, 5);
	}

	void OnCollisionEnter2D (Collision2D other) {
		// Targets are recognized only by name, checked in this order, and the first match wins. An
		// object named exactly Martian is destroyed by the earlier branch, while one whose name
		// merely contains Martian_ reaches the later branch and is only deactivated.
		if(other.gameObject.name.Contains("PopCorn")) {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
			GiveCoins(other.transform.position);
			other.gameObject.GetComponent<PopCorn>().ExplodePopCorn();
			Destroy(gameObject);

		} else if(other.gameObject.name == "Alien") {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
			GiveCoins(other.transform.position);
			other.gameObject.GetComponent<Alien>().DestroyAlien();
			Destroy(gameObject);
			
		} else if(other.gameObject.name == "Martian") {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
			GiveCoins(other.transform.position);
			Destroy(other.gameObject);
			Destroy(gameObject);
			
		} else if(other.gameObject.name.Contains("Tie_")) {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
			GiveCoins(other.transform.position);
			Destroy(other.gameObject);
			Destroy(gameObject);

		} else if(other.gameObject.name.Contains("Sputnik")) {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
			GiveCoins(other.transform.position);
			Destroy(other.gameObject);
			Destroy(gameObject);

		} else if(other.gameObject.name.Contains("Martian_")) {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
            GiveCoins(other.transform.position);
            other.gameObject.SetActive(false);
            Destroy(gameObject);
            
		} else if(other.gameObject.name.Contains("Candy_")) {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			_effect.transform.localScale *= 0.5f;
			Destroy (_effect, 2);
			GiveCoins(other.transform.position);
			other.gameObject.GetComponent<Candy>().ExplodeCandy();
			Destroy(gameObject);

		} else if(other.gameObject.name.Contains("Monkey")) {
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
            GiveCoins(other.transform.position);
			// Deactivates the hit object's parent rather than the object itself, so the whole
			// hierarchy above the collider disappears.
			other.transform.parent.gameObject.SetActive(false);
			Destroy(gameObject);

		} else {
			// Any other hit still consumes the bullet with an explosion, but gives no coins.
			GameObject _effect = Instantiate(explosion, transform.position, Quaternion.identity);
			Destroy (_effect, 2);
			
			Destroy (gameObject);
		}
	}
}
