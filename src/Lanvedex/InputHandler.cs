namespace Lanvedex
{
	using UnityEngine;

	public static class InputHandler
	{
		public static bool Enabled { get; set; } = true;

		public static bool GetKeyUp(KeyCode keyCode)
		{
			if (!Enabled)
				return false;

			return Input.GetKeyUp(keyCode);
		}
	}
}
