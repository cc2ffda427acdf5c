/*
 * PlatformCanOpen reports false, and CreateOpen always throws, so callers check PlatformCanOpen
 * first.
 */
using System;
using UnityEngine;

namespace JaltaVan.Shared
{
	public static class OpenFactory
	{
		public static bool PlatformCanOpen()
		{
			return false;
		}
		
		public static IOpen CreateOpen()
		{
			throw new Exception("Platform doesn't support open commands, try to call OpenFactory.PlatformCanOpen");
		}
	}
}
