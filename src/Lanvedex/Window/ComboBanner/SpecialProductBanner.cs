/*
 * A banner whose Init leaves its prefab content unchanged; clicks come from BaseBanner.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window.ComboBanner
{
    public class SpecialProductBanner : BaseBanner
    {
        public void Init(Product product)
        {
        }
    }
}
