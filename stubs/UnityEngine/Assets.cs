// Stands in for UnityEngine.TextAsset, ScriptableObject and Resources.Load, which reads Assets/Resources/<path>.*.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public partial class TextAsset : Object
	{
		byte[] m_Bytes;

		internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

		public byte[] bytes { get { return m_Bytes; } }
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public partial class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}

	public static partial class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>
		/// An image file gives a Texture2D of its size, a ScriptableObject type is filled from a JSON file of its
		/// serialized fields, any other file is a TextAsset; null when nothing of that type is there (prefabs never are).
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path) ?? string.Empty);
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			var options = new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive };
			foreach (string file in Directory.GetFiles(dir, name + ".*", options))
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				if (ext == ".meta" || !Path.GetFileNameWithoutExtension(file).Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				Object asset;
				if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
				{
					if (ext != ".json" || systemTypeInstance.IsAbstract)
					{
						continue;
					}
					asset = ScriptableObject.CreateInstance(systemTypeInstance);
					JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
				}
				else if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
				{
					var texture = new Texture2D(0, 0);
					texture.LoadImage(File.ReadAllBytes(file));
					asset = texture;
				}
				else
				{
					asset = new TextAsset(name, File.ReadAllBytes(file));
				}
				if (systemTypeInstance.IsInstanceOfType(asset))
				{
					asset.name = name;
					return asset;
				}
			}
			return null;
		}
	}
}
