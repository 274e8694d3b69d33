/*
 * A Page subclass that returns true for showing both the top bar and the banner top bar.
 */
using Lanvedex.UI;

namespace Lanvedex.Menu
{
    public class InfoPage : Page
    {
        public override bool IsShowTopBar { get { return true; } }
        public override bool IsShowBannerTopBar { get { return true; } }
    }
}
