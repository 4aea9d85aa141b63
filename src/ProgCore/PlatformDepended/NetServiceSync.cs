using System;
using System.Collections.Generic;

namespace ProgDVBPlatformDependedCode
{
	// Work that the engine's threads hand to the service's thread, run one at a time by its loop.
	public static class NetServiceSync
	{
		static Queue<Action> g_List = new Queue<Action>();

		public static void Add(Action a)
		{
			lock (g_List)
				g_List.Enqueue(a);
		}

		public static bool TryAsycList()
		{
			Action a;
			lock (g_List)
			{
				if (g_List.Count == 0)
					return false;
				a = g_List.Dequeue();
			}
			a();
			return true;
		}

		public static void Clear()
		{
			lock (g_List)
				g_List.Clear();
		}
	}
}
