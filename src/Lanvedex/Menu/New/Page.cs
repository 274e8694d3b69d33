/*
 * Empty abstract MonoBehaviour base for menu pages with no members of its own.
 */
using UnityEngine;

namespace Lanvedex.Menu.New
{
    public abstract class Page : MonoBehaviour
    {

    }
}
