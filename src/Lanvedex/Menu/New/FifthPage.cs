/*
 * Declares a Page subtype that adds no behaviour of its own.
 */
using UnityEngine;

namespace Lanvedex.Menu.New
{
    public class FifthPage : Page
    {
    }
}
