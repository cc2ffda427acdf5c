/*
 * Implements IIOHelper's FileExists by passing the path to File.Exists.
 */
using System.IO;

namespace JaltaVan.Shared
{
	public class IOHelper : IIOHelper 
	{
		public bool FileExists(string file)
		{
			return File.Exists(file);
		}
	}
}
