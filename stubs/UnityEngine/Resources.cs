// Stands in for UnityEngine.Resources and TextAsset. A path with a data file Resources/<path>.txt in the
// program's folder loads as a TextAsset; any other path (a prefab the project has no file for) loads
// as a new empty GameObject that is not in the scene. Loads are cached per path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		string _text;

		internal TextAsset(string text)
		{
			_text = text;
		}

		public string text
		{
			get { return _text; }
		}
	}

	public static class Resources
	{
		static Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object obj;
			if (s_cache.TryGetValue(path, out obj))
				return obj;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if (File.Exists(file))
				obj = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
			else
				obj = new GameObject(Path.GetFileName(path), false);
			obj.name = Path.GetFileName(path);
			s_cache[path] = obj;
			return obj;
		}

		internal static void Reset()
		{
			s_cache.Clear();
		}
	}
}
