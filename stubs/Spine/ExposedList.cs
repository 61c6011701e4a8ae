// Stand-in for Spine's Spine.ExposedList<T>: a list whose Items array holds exactly its elements.
namespace Spine
{
	public class ExposedList<T>
	{
		public T[] Items = new T[0];

		internal void Add(T item)
		{
			T[] items = new T[Items.Length + 1];
			Items.CopyTo(items, 0);
			items[Items.Length] = item;
			Items = items;
		}
	}
}
