/*
 * Abstract file and folder handles that give paths, and API.Owner, which makes folders from paths.
 */
namespace NoPCL
{
	public delegate void SimpleEventHandler();

	public abstract class PclFile
	{
		public abstract string GetPath();
	}

	public abstract class PclFolder
	{
		public abstract string GetPath();
		public abstract PclFile OpenFileInfo(string name);
	}

	public abstract class API
	{
		public static API Owner;

		public abstract PclFolder Folder_FromPath(string path);
	}
}
