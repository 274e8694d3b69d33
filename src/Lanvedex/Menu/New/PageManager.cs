/*
 * A component holding a serialized array of Page objects set in the inspector.
 */
using UnityEngine;

namespace Lanvedex.Menu.New
{
    public class PageManager : MonoBehaviour
    {
        [SerializeField]
        private Page[] pages;

    }
}
