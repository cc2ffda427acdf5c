using System;
using UnityEngine;

namespace JaltaVan.Shared
{
	public class UnityEditorHelper : IUnityEditorHelper 
	{
		/// <summary>
		/// Starts as an empty delegate so listeners() can be invoked without a null check.
		/// </summary>
		System.Action listeners = delegate {};
		
		static System.Action rv;
		
		public void AddUpdateListener(System.Action listener)
		{
			return;
		}
		
		public void RemoveUpdateListener(System.Action listener)
		{
			return;
		}

		void Update()
		{
			listeners();
		}
		
		public bool IsPrefab(GameObject testObject)
		{
			return false;
		}
	}
}
