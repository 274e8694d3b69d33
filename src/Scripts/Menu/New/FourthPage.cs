using UnityEngine;
using DG.Tweening;
namespace Lanvedex.Menu.New
{
    public class FourthPage : Page
    {
    }
}
