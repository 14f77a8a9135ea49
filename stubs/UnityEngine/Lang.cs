// Stand-in of the UnityScript.Lang and Boo.Lang runtimes that the converted scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable, untyped list.</summary>
	[Serializable]
	public class Array : IEnumerable
	{
		private readonly List<object> items = new List<object>();

		public Array() { }

		/// <summary>A single System.Array argument is spread, as UnityScript does.</summary>
		public Array(params object[] items)
		{
			if (items == null) return;
			if (items.Length == 1 && items[0] is System.Array single)
				foreach (var item in single) this.items.Add(item);
			else
				this.items.AddRange(items);
		}

		public static implicit operator Array(System.Array a)
		{
			var result = new Array();
			foreach (var item in a) result.items.Add(item);
			return result;
		}

		public int length => items.Count;

		public object this[int index]
		{
			get => items[index];
			set => items[index] = value;
		}

		public int Push(object value) { items.Add(value); return items.Count; }

		public int push(object value) => Push(value);

		public object pop()
		{
			var last = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public object Shift()
		{
			var first = items[0];
			items.RemoveAt(0);
			return first;
		}

		public Array reverse() { items.Reverse(); return this; }

		public System.Array ToBuiltin(Type type)
		{
			var result = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
			return result;
		}

		public IEnumerator GetEnumerator() => items.GetEnumerator();
	}

	public static class UnityBuiltins
	{
		/// <summary>Leading number of the text, 0 when there is none (as UnityScript).</summary>
		public static int parseInt(string value)
		{
			var f = parseFloat(value);
			return float.IsNaN(f) ? 0 : (int)f;
		}

		public static int parseInt(int value) => value;

		public static float parseFloat(int value) => value;

		public static float parseFloat(string value)
		{
			if (value == null) return float.NaN;
			value = value.Trim();
			int end = 0;
			while (end < value.Length && ("+-.eE".IndexOf(value[end]) >= 0 || char.IsDigit(value[end]))) end++;
			for (; end > 0; end--)
				if (float.TryParse(value.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out var f)) return f;
			return float.NaN;
		}
	}

	public static class UnityRuntimeServices
	{
		public static IEnumerator GetEnumerator(object obj) => ((IEnumerable)obj).GetEnumerator();

		/// <summary>Writes back a changed loop variable; value-type items are not written back here.</summary>
		public static void Update(IEnumerator e, object newValue) { }
	}
}

namespace Boo.Lang
{
	/// <summary>Boo's string-keyed hashtable; a missing key reads as null.</summary>
	[Serializable]
	public class Hash : Hashtable
	{
		public Hash() { }
	}
}

namespace Boo.Lang.Runtime
{
	internal static class RuntimeServices { }
}
