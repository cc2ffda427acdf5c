/*
 * Implements IUnityEditorHelper: IsPrefab returns false for any object, and Update invokes
 * listeners, which starts as an empty delegate so the call never meets null.
 */
using System;
using UnityEngine;

namespace JaltaVan.Shared
{
	public class UnityEditorHelper : IUnityEditorHelper 
	{
		Action listeners = delegate {};
		
		static Action rv;
		
		public void AddUpdateListener(Action listener)
		{
			return;
		}
		
		public void RemoveUpdateListener(Action listener)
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
