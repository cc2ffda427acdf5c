/*
 * Implements IOpen with an OpenFolderToDisplayFile whose body performs no action.
 */
using UnityEngine;

namespace JaltaVan.Shared
{
	public class LinuxOpen : IOpen 
	{
		public void OpenFolderToDisplayFile(string filePath)
		{
		}
	}
}
