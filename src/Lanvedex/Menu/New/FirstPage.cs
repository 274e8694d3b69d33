/*
 * Declares a Page subtype with no members beyond those of Page.
 */
using UnityEngine;

namespace Lanvedex.Menu.New
{
    public class FirstPage : Page
    {

    }
}
