using UnityEngine;
using DG.Tweening;

namespace Lanvedex.Menu.New
{
    public class FifthPage : Page
    {
    }
}
