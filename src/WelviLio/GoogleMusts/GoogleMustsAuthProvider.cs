/*
 * Links each sign-in provider enum to its Firebase provider-id string, so either one can be found
 * from the other through the two-way Map.
 */
using WelviLio.DataStructure;
using System.Collections.Generic;

namespace WelviLio.GoogleMusts
{
    public static class GoogleMustsAuthProvider
    {
        public enum ProviderId
        {
            PlayGames = 0,
            Facebook = 1,
        }

        /// <summary>
        /// Each string must be unique, because the Map indexes values as well as keys.
        /// </summary>
        public static readonly Map<ProviderId, string> PairingMap = new Map<ProviderId, string>(new Dictionary<ProviderId, string>()
        {
            {ProviderId.PlayGames, "playgames.google.com"},
            {ProviderId.Facebook, "facebook.com"},
        });
    }
}
