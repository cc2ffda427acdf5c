/*
 * Implements IOpen with an OpenFolderToDisplayFile whose body performs no action.
 */
using UnityEngine;

namespace JaltaVan.Shared
{
	public class OSXOpen : IOpen  
	{
		public void OpenFolderToDisplayFile(string filePath)
		{
		}
	}
}
