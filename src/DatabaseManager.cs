/*
 * Keeps a single DatabaseManager across scene loads; any later copy destroys its own GameObject.
 */
using UnityEngine;

public class DatabaseManager : MonoBehaviour
{
    static DatabaseManager _instance;

    public static DatabaseManager Instance
    {
        get { return _instance; }
    }

	void Awake() {
		if (_instance != null) {
			Destroy(this.gameObject);
			return;
		}

		_instance = this;
		DontDestroyOnLoad(this.gameObject);
	}
}
