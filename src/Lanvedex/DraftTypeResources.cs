/*
 * Resolves a draft type id to its presentation. The sprite named Draft is loaded from the bundle
 * draft_types/draft_type_<id> through BundleManager, and the name is the localized key
 * draft_type_name_<id>; for example, id 7 uses bundle draft_types/draft_type_7.
 */
using UnityEngine;

namespace Lanvedex
{
    public static class DraftTypeResources {
        // -------------------------------------------------------------------------------
        // Constants
        // -------------------------------------------------------------------------------
        private const string BUNDLE_NAME = "draft_types/draft_type_";

        public static Sprite GetSprite(int draftTypeId) {
            return SingletonMonoBehaviour<BundleManager>.Instance.
                GetAsset<Sprite>(BUNDLE_NAME + draftTypeId, "Draft");
        }

        public static string GetName(int draftTypeId) {
            return Localization.Instance.Get("draft_type_name_" + draftTypeId);
        }
	}
}
