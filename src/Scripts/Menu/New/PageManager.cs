using UnityEngine;
using DG.Tweening;

namespace Lanvedex.Menu.New
{
    public class PageManager : MonoBehaviour
    {
        [SerializeField]
        private Page[] pages;

    }
}
