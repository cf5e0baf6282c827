/*
 * A scene singleton that holds every StaminaN entry and looks one up by id.
 */
using UnityEngine;

public class StaminaDatabase : MonoBehaviour {
	public StaminaN[] staminas;

	// Access instance
	public static StaminaDatabase instance {
		get; private set;
	}

	/// <summary>
	/// The first instance wins, and later copies destroy themselves. It survives scene loads only
	/// when it has no parent.
	/// </summary>
	void Awake() {
		if (instance == null) {
			instance = this;
			if (transform.parent == null) {
				DontDestroyOnLoad(gameObject);
			}
		} else if (instance != this) {
			Destroy(gameObject);
		}
	}


	/// <summary>
	/// Get the stamina with the Id
	/// </summary>
	public StaminaN GetStamina(string _id) {
		// Linear search that returns the first matching id. If none matches, it logs an error and
		// returns null.
		for (int a = 0; a < staminas.Length; a++) {
			if (staminas[a].id == _id) {
				return staminas[a];
			}
		}
		Debug.LogError("Stamina " + _id + " not found.");
		return null;
	}
}
