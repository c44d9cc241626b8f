// Stand-in for the Java-compatibility layer's java.util.Vector: a growable list.
using System.Collections.Generic;

namespace java.util
{
	public class Vector<T>
	{
		private readonly List<T> list_ = new List<T>();

		public int Size() { return list_.Count; }
		public T ElementAt(int index) { return list_[index]; }
		public T FirstElement() { return list_[0]; }
		public T LastElement() { return list_[list_.Count - 1]; }
		public void AddElement(T obj) { list_.Add(obj); }
		public void InsertElementAt(T obj, int index) { list_.Insert(index, obj); }
		public bool RemoveElement(T obj) { return list_.Remove(obj); }
		public bool Remove(T obj) { return list_.Remove(obj); }
		public void RemoveElementAt(int index) { list_.RemoveAt(index); }
	}

	public class Vector : Vector<object>
	{
	}
}
