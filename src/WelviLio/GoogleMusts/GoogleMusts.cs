using UnityEngine;

namespace WelviLio.GoogleMusts {
    /// <summary>
    /// Hub for the module's components. The static accessors look up sibling components on this
    /// same GameObject.
    /// </summary>
    public class GoogleMusts : MonoBehaviour {
        private static GoogleMusts _instance;
        public static GoogleMusts Instance => _instance;

        public SupportedPlatform platform;

        private static GoogleMustsDebugging _debugging;
        private static GoogleMustsFirebaseLogin _firebaseLogin;
        private static GoogleMustsLogin _login;
        private static GoogleMustsStarter _starter;


        /// <summary>
        /// The first instance is kept across scene loads and any later duplicate is destroyed, so
        /// the accessors always point at the first one.
        /// </summary>
        private void Awake() {
            if (Instance != null) {
                Destroy(this.gameObject);
            } else {
                _instance = this;
                DontDestroyOnLoad(this.gameObject);
            }
        }

        /// <summary>
        /// Direct access to GoogleMustsDebugging script component. If component not found
        /// search for component and set
        /// </summary>
        public static GoogleMustsDebugging Debugging {
            get {
                // Instance must already be set by Awake, because this static getter dereferences
                // it. A found component is cached. A null result is searched for again on the next
                // access.
                if (_debugging == null) {
                    _debugging = Instance.GetComponent<GoogleMustsDebugging>();
                }
                return _debugging;
            }
        }
        /// <summary>
        /// Direct access to GoogleMustsFirebaseLogin script component. If component not found
        /// search for component and set
        /// </summary>
        public static GoogleMustsFirebaseLogin FirebaseLogin {
            get {
                if (_firebaseLogin == null) {
                    _firebaseLogin = Instance.GetComponent<GoogleMustsFirebaseLogin>();
                }
                return _firebaseLogin;
            }
        }
        /// <summary>
        /// Direct access to GoogleMustsLogin script component. If component not found
        /// search for component and set
        /// </summary>
        public static GoogleMustsLogin Login {
            get {
                if (_login == null) {
                    _login = Instance.GetComponent<GoogleMustsLogin>();
                }
                return _login;
            }
        }
        /// <summary>
        /// Direct access to GoogleMustsStarter script component. If component not found
        /// search for component and set
        /// </summary>
        public static GoogleMustsStarter Starter {
            get {
                if (_starter == null) {
                    _starter = Instance.GetComponent<GoogleMustsStarter>();
                }
                return _starter;
            }
        }



    }
}
