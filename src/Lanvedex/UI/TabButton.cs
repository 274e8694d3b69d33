/*
 * Tab button carrying an integer key set by Init; a click plays the click sound and passes the key
 * to onClick. IsChecked shows or hides the check object, and subclasses can override it, Start and
 * Init.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Lanvedex.UI
{
	public class TabButton : MonoBehaviour
	{
		public Action<int> onClick;

		/// <summary>
		/// Stays 0 until Init is called.
		/// </summary>
		public int Key { get; private set; }

		[SerializeField]
		protected GameObject checkGO;
		[SerializeField]
		protected Button button;

		protected bool isChecked = false;
		public virtual bool IsChecked
		{
			get
			{
				return isChecked;
			}
			set
			{
				isChecked = value;
				checkGO.SetActive(isChecked);
			}
		}

		protected virtual void Start()
		{
			button.onClick.AddListener(button_OnClick);
		}

		public virtual void Init(int key)
		{
			Key = key;
		}

		void button_OnClick()
		{
			AudioManager.Instance.PlaySound("Sounds/Click");

			if (onClick != null)
			{
				onClick.Invoke(Key);
			}
		}
	}
}
