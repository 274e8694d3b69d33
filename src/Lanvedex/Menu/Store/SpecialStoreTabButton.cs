/*
 * Store tab that accepts an icon sprite but only passes the key to TabButton.
 */
using UnityEngine;

namespace Lanvedex.Menu.Store
{
    public class SpecialStoreTabButton : StoreTabButton
    {
        public override void Init(int key, Sprite sprite)
        {
            base.Init(key);
        }
    }
}
