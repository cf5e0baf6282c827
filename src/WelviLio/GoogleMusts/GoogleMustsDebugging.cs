/*
 * Collects debug text in one StringBuilder and shows all of it in an optional UI Text. Each append
 * rebuilds the whole string. If no Text is assigned, the append calls do nothing and buffer
 * nothing. Awake creates the builder, so appends must not run before it. The helpers list the
 * current Firebase user's linked providers and report whether anyone is signed in.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Firebase;
using Firebase.Analytics;
using Firebase.Auth;
using Firebase.Database;
using UI = UnityEngine.UI;

namespace WelviLio.GoogleMusts
{
    public class GoogleMustsDebugging : MonoBehaviour
    {
        #region Variables

        #region References

#pragma warning disable 0649
        [Space(10), Header("References"), SerializeField]
        private UI.Text txtLog;
#pragma warning restore 0649

        #endregion

        private StringBuilder debugStringBuilder;

        #endregion

        #region MonoBehaviour Function
        
        // Use this for initialization
        void Awake()
        {
            debugStringBuilder = new StringBuilder();
        }

        #endregion

        public void LogTextAppend(string text)
        {
            if (txtLog != null)
            {
                debugStringBuilder.Append(text);
                txtLog.text = debugStringBuilder.ToString();
            }
        }

        public void LogTextAppendSingleLine(string text)
        {
            if (txtLog != null)
            {
                debugStringBuilder.AppendLine(text);
                txtLog.text = debugStringBuilder.ToString();
            }
        }

        /// <summary>
        /// Writes the text and then an empty line, so separate entries are divided by a blank line.
        /// </summary>
        public void LogTextAppendLine(string text)
        {
            if (txtLog != null)
            {
                debugStringBuilder.AppendLine(text);
                debugStringBuilder.AppendLine(string.Empty);
                txtLog.text = debugStringBuilder.ToString();
            }
        }

        /// <summary>
        /// The header and provider lines are written through GoogleMusts.Debugging, while the
        /// closing separator goes to this instance.
        /// </summary>
        public void ListFirebaseAuthLinks()
        {
            List<string> currentProvidersList = GoogleMusts.FirebaseLogin.GetProviders();

            //Display Linked Accounts
            GoogleMusts.Debugging.LogTextAppendSingleLine("Providers:");

            int i = 0, max = currentProvidersList.Count;

            for (; i < max; ++i)
            {
                GoogleMusts.Debugging.LogTextAppendSingleLine(currentProvidersList[i]);
            }

            LogTextAppendLine("===========================");
        }

        public void ClearLog()
        {
            if (txtLog != null)
            {
                // Setting Length to zero empties the builder but keeps its buffer for reuse.
                debugStringBuilder.Length = 0;
                txtLog.text = string.Empty;
            }
        }

        public void ShowCurrentUser()
        {
            // Reads the auth state of the default Firebase app.
            FirebaseAuth auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);
            LogTextAppendLine("Current User Exist: " + (auth.CurrentUser != null));
        }
    }
}
