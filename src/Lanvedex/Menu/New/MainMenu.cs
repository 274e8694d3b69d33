/*
 * Declares a MonoBehaviour component that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Lanvedex.Menu.New
{
    public class MainMenu : MonoBehaviour
    {
    }
}
