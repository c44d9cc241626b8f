// Stand-in for the Java-compatibility layer's array helpers (java.util.JTool, java.lang.JMath).
using System;

namespace java.util
{
	public static class JTool
	{
		/// <summary>Makes a jagged array of type T (e.g. Room[][]) with the given sizes.</summary>
		public static T MakeArray<T>(int[] dims)
		{
			return (T)Make(typeof(T), dims, 0);
		}

		private static object Make(Type type, int[] dims, int depth)
		{
			Type element = type.GetElementType();
			Array array = Array.CreateInstance(element, dims[depth]);
			if (element.IsArray && depth + 1 < dims.Length)
			{
				for (int i = 0; i < dims[depth]; i++)
				{
					array.SetValue(Make(element, dims, depth + 1), i);
				}
			}
			return array;
		}
	}
}

namespace java.lang
{
	public static class JMath
	{
		public static int Abs(int value) { return System.Math.Abs(value); }
	}
}
