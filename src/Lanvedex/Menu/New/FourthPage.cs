/*
 * Declares a Page subtype that adds no fields or methods.
 */
using UnityEngine;
namespace Lanvedex.Menu.New
{
    public class FourthPage : Page
    {
    }
}
