/*
 * Immutable bundle of app-wide settings. It holds an app version string and an integer bundle
 * version, a system message, switches for matches and for the API with a date attached to the API
 * switch, a gift-enhancement flag, and the reward items for inviting a friend and for being
 * invited. Everything is set once through the constructor and exposed with private setters, and
 * ToString prints the fields in constructor order.
 */
using System;

namespace Lanvedex
{

    public class SettingsInfo {

        // -------------------------------------------------------------------------------
        // Public Fields
        // -------------------------------------------------------------------------------
        public string AppVersion {get; private set;}
        public int BundleVersion {get; private set;}
        public string SystemMessage {get; private set;}
        /// <summary>
        /// The two booleans and ApiEnabledDate are stored independently; nothing in this class
        /// derives one from another.
        /// </summary>
        public bool IsMatchEnabled {get; private set;}
        public bool IsApiEnabled {get; private set;}
        public DateTime ApiEnabledDate {get; private set;}
        public bool IsGiftEnhanced {get; private set;}
        public ReceivedItem InviteFriendGift {get; private set;}
        public ReceivedItem InvitedFriendGift {get; private set;}

        // -------------------------------------------------------------------------------
        // Class Methods
        // -------------------------------------------------------------------------------
        public SettingsInfo(
            string appVersion, 
            int bundleVersion, 
            string systemMessage, 
            bool isMatchEnabled,
            bool isApiEnabled,
            DateTime apiEnabledDate,
            bool isGiftEnhanced,
            ReceivedItem inviteFriendGift,
            ReceivedItem invitedFriendGift) {

            AppVersion = appVersion;
            BundleVersion = bundleVersion;
            SystemMessage = systemMessage;
            IsMatchEnabled = isMatchEnabled;
            IsApiEnabled = isApiEnabled;
            ApiEnabledDate = apiEnabledDate;
            IsGiftEnhanced = isGiftEnhanced;
            InviteFriendGift = inviteFriendGift;
            InvitedFriendGift = invitedFriendGift;
        }

        public override string ToString() {
            // The gift entries print through ReceivedItem.ToString, and a null gift or null
            // SystemMessage renders as empty text because string.Format writes null arguments as
            // empty strings.
            return string.Format(
                "[SettingsInfo] " +
                "AppVersion: {0}, " +
                "BundleVersion: {1}, " +
                "SystemMessage: {2}, " +
                "IsMatchEnabled: {3}, " +
                "IsApiEnabled: {4}, " +
                "ApiEnabledDate: {5}, " +
                "IsGiftEnhanced: {6}, " +
                "InviteFriendGift: {7}, " +
                "InvitedFriendGift: {8}", 
                AppVersion,
                BundleVersion, 
                SystemMessage, 
                IsMatchEnabled,
                IsApiEnabled,
                ApiEnabledDate,
                IsGiftEnhanced,
                InviteFriendGift,
                InvitedFriendGift);
        }
    }
}
