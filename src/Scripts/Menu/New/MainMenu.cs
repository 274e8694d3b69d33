using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
namespace Lanvedex.Menu.New
{
    public class MainMenu : MonoBehaviour
    {
    }
}
