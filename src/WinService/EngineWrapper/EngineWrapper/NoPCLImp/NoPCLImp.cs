/*
 * Implements file and folder handles that hold only a file-system path, and installs that
 * implementation as API.Owner unless the caller supplies its own.
 */
using System.IO;
using NoPCL;

namespace NoPCLImp
{
	public class NoPLCImpementation : API
	{
		public static void Init(API apiOrNull)
		{
			API.Owner = apiOrNull ?? new NoPLCImpementation();
		}

		public override PclFolder Folder_FromPath(string path)
		{
			return new PclFolderImp(path);
		}
	}

	public class PclFileImp : PclFile
	{
		string m_Path;

		public PclFileImp(string path)
		{
			m_Path = path;
		}

		public override string GetPath()
		{
			return m_Path;
		}
	}

	public class PclFolderImp : PclFolder
	{
		string m_Path;

		public PclFolderImp(string path)
		{
			m_Path = path;
		}

		public override string GetPath()
		{
			return m_Path;
		}

		public override PclFile OpenFileInfo(string name)
		{
			// Only combines the paths; the file does not need to exist.
			return new PclFileImp(Path.Combine(m_Path, name));
		}
	}
}
