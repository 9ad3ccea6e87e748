// Stand-in for the Unity engine's script runtimes (Boo.Lang.Runtime and UnityScript.Lang), which
// NuGet does not serve: only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static object op_Addition(object a, object b)
		{
			if (a is string || b is string) return Convert.ToString(a) + Convert.ToString(b);
			return Convert.ToDouble(a) + Convert.ToDouble(b);
		}
	}
}

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable array of objects.</summary>
	public class Array : IEnumerable
	{
		readonly List<object> items = new List<object>();
		public static implicit operator Array(System.Array builtin)
		{
			Array a = new Array();
			foreach (object o in builtin) a.items.Add(o);
			return a;
		}
		public int length { get { return items.Count; } }
		public object this[int index] { get { return items[index]; } set { items[index] = value; } }
		public void Push(object value) { items.Add(value); }
		public void RemoveAt(int index) { items.RemoveAt(index); }
		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
			return a;
		}
		public IEnumerator GetEnumerator() { return items.ToArray().GetEnumerator(); }
	}
}
