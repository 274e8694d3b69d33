/*
 * Window subtype that adds no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lanvedex.Window
{
    public class LoadingWindow : Window
    {
    }
}
