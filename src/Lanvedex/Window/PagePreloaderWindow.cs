/*
 * A Window subclass that adds no behavior of its own.
 */
using UnityEngine;

namespace Lanvedex.Window
{
	public class PagePreloaderWindow : Window
	{
	}
}
