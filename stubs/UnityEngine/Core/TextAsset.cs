// Stand-in for Unity's UnityEngine.TextAsset: a file under the Resources folder.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] data)
		{
			this.name = name;
			this.data = data;
		}

		// UTF-8, without a byte order mark.
		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return System.Text.Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}
	}
}
