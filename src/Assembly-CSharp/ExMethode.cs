/*
 * Static extension helpers for vectors, arrays, collections, number parsing, transform
 * hierarchies, delayed coroutines and a reflection-based deep clone. Most helpers stand alone. The
 * clone path goes from exCloneSerialize or exDeepClone into the recursive CloneProcedure, which
 * shares the thread-static cloneVisited map so that repeated or cyclic references resolve to one
 * copy. exDeepClone creates that map before the recursion and clears it afterwards, so
 * CloneProcedure relies on being called inside it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class ExMethode
{
	/// <summary>
	/// Maps each original object already copied in the current exDeepClone call to its copy.
	/// ThreadStatic gives each thread its own map, and it is null between clones.
	/// </summary>
	[ThreadStatic]
	private static Dictionary<object, object> cloneVisited;

	/// <summary>
	/// Matches keys by identity instead of by overridden Equals or GetHashCode, so two distinct
	/// objects that compare equal each get their own copy, and a cycle is found by reference.
	/// </summary>
	private sealed class RefComparer : IEqualityComparer<object>
	{
		public new bool Equals(object x, object y) { return object.ReferenceEquals(x, y); }

		public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
	}

	/// <summary>
	/// Vector3 is a struct passed by value, so setY, Yto0 and Zto0 change and return a copy and
	/// leave the caller's variable untouched.
	/// </summary>
	public static Vector3 setY(this Vector3 vec, float y)
	{
		vec.y = y;
		return vec;
	}

	public static Vector3 Yto0(this Vector3 vec)
	{
		vec.y = 0f;
		return vec;
	}

	public static Vector3 Zto0(this Vector3 vec)
	{
		vec.z = 0f;
		return vec;
	}

	public static Vector3 Direction(this Vector3 localPosition, Vector3 targetPosition)
	{
		return (targetPosition - localPosition).normalized;
	}

	public static Vector3 DirectionYto0(this Vector3 localPosition, Vector3 targetPosition)
	{
		// Y is zeroed before normalizing, so the result is a unit direction in the XZ plane. If
		// the points differ only in height, the flattened vector is zero and normalized returns
		// zero.
		return (targetPosition - localPosition).Yto0().normalized;
	}

	public static Vector3 DirectionWithVal(this Vector3 localPosition, Vector3 targetPosition)
	{
		return targetPosition - localPosition;
	}

	public static float sqrDistanct(this Vector3 localPos, Vector3 targetpos)
	{
		return (targetpos - localPos).sqrMagnitude;
	}

	public static bool InRange(this Vector3 local, Vector3 target, float range)
	{
		// Compares squared lengths to avoid a square root. For example, (0,0,0) to (3,4,0) with
		// range 5 gives 25 <= 25, which is true, so the boundary counts as in range.
		return (target - local).sqrMagnitude <= range * range;
	}

	public static bool _contain(this int[] cur, int val)
	{
		int[] array = cur;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == val)
			{
				return true;
			}
		}
		return false;
	}

	public static List<T> CloneArray<T>(this List<T> source)
	{
		return new List<T>(source);
	}

	/// <summary>
	/// Shallow copy: reference-type elements are shared between the two arrays.
	/// </summary>
	public static T[] CloneArray<T>(this T[] source)
	{
		T[] array = new T[source.Length];
		for (int i = 0; i < source.Length; i++)
		{
			array[i] = source[i];
		}
		return array;
	}

	public static int[] ConvertArrayListToArrayInt(this ArrayList array)
	{
		int[] array2 = new int[array.Count];
		for (int i = 0; i < array.Count; i++)
		{
			// Each element must be a boxed double, because unboxing a boxed int throws
			// InvalidCastException. The cast truncates toward zero, so 3.7 becomes 3.
			array2[i] = (int)((double)array[i]);
		}
		return array2;
	}

	public static void ForEach_<T>(this IEnumerable<T> source, Action<T> action)
	{
		// A null source is logged in the editor and skipped without calling action.
		if (source == null)
		{
			DebugX.Log("foreach null");
			return;
		}
		foreach (T obj in source)
		{
			action(obj);
		}
	}

	public static void ForEach_<T>(this IEnumerable<T> source, Action<T, int> action)
	{
		if (source == null)
		{
			DebugX.Log("foreach null");
			return;
		}
		int num = 0;
		foreach (T obj in source)
		{
			// The index starts at 0 and follows the enumeration order.
			action(obj, num++);
		}
	}

	public static void ContainKeyDo(this Hashtable hash, string s, Action<Hashtable, string> action)
	{
		if (hash.ContainsKey(s))
		{
			action(hash, s);
		}
	}

	public static void ContainKeyDo(this Hashtable hash, string s, Action<Hashtable, string> IF_action, Action<Hashtable, string> ELSE_action)
	{
		if (hash.ContainsKey(s))
		{
			IF_action(hash, s);
		}
		else
		{
			ELSE_action(hash, s);
		}
	}

	public static void ContainKeyDo<Tkey, Tval>(this Dictionary<Tkey, Tval> dic, Tkey key, Action<Dictionary<Tkey, Tval>, Tkey> act)
	{
		if (dic.ContainsKey(key))
		{
			act(dic, key);
		}
	}

	public static int ToInt32_(this string s)
	{
		return Convert.ToInt32(s);
	}

	public static int[] ToInt32_(this string[] s)
	{
		int[] array = new int[s.Length];
		for (int i = 0; i < s.Length; i++)
		{
			// Empty entries become -1, and other entries go through Convert.ToInt32, which throws
			// on non-numeric text. For example, {"5","","7"} gives {5,-1,7}.
			if (s[i] != string.Empty)
			{
				array[i] = Convert.ToInt32(s[i]);
			}
			else
			{
				array[i] = -1;
			}
		}
		return array;
	}

	public static int[] ToInt32_(this double[] s)
	{
		int[] array = new int[s.Length];
		for (int i = 0; i < s.Length; i++)
		{
			array[i] = (int)s[i];
		}
		return array;
	}

	public static float[] ToFloat_(this string[] s)
	{
		float[] array = new float[s.Length];
		for (int i = 0; i < s.Length; i++)
		{
			// The first entry that fails to parse makes the whole result null instead of a partial
			// array.
			if (!float.TryParse(s[i], out array[i]))
			{
				return null;
			}
		}
		return array;
	}

	public static double[] ToDouble_(this ArrayList array)
	{
		double[] array2 = new double[array.Count];
		for (int i = 0; i < array.Count; i++)
		{
			array2[i] = (double)array[i];
		}
		return array2;
	}

	public static int[] ToInt_(this ArrayList array)
	{
		int[] array2 = new int[array.Count];
		for (int i = 0; i < array.Count; i++)
		{
			// Elements may be boxed ints or boxed doubles. Doubles are truncated, and any other
			// boxed type throws on the unbox.
			if (array[i].GetType() == typeof(int))
			{
				array2[i] = (int)array[i];
			}
			else
			{
				array2[i] = (int)((double)array[i]);
			}
		}
		return array2;
	}

	public static int findFirstIndex(this int[] arr, int value)
	{
		for (int i = 0; i < arr.Length; i++)
		{
			if (arr[i] == value)
			{
				return i;
			}
		}
		return -1;
	}

	public static T exCloneSerialize<T>(this T source)
	{
		// The check uses the static type argument T. The copy itself is made by reflection in
		// exDeepClone, not by serialization.
		if (!typeof(T).IsSerializable)
		{
			throw new ArgumentException("The type must be serializable.", "source");
		}
		if (object.ReferenceEquals(source, null))
		{
			return default(T);
		}
		return source.exDeepClone();
	}

	public static T exDeepClone<T>(this T obj)
	{
		if (obj == null)
		{
			throw new ArgumentNullException("Object is null");
		}
		// A fresh identity map is made for every top-level clone, so no copies carry over between
		// calls.
		ExMethode.cloneVisited = new Dictionary<object, object>(new RefComparer());
		try
		{
			return (T)((object)ExMethode.CloneProcedure(obj));
		}
		finally
		{
			// Cleared even when cloning throws, so the next call on this thread starts clean.
			ExMethode.cloneVisited = null;
		}
	}

	private static object CloneProcedure(object obj)
	{
		if (obj == null)
		{
			return null;
		}
		Type type = obj.GetType();
		// Primitives, enums and strings are returned as they are, without copying.
		if (type.IsPrimitive || type.IsEnum || type == typeof(string))
		{
			return obj;
		}
		object cached;
		// An object seen earlier returns its existing copy, which keeps shared references shared
		// and ends recursion on cycles.
		if (ExMethode.cloneVisited.TryGetValue(obj, out cached))
		{
			return cached;
		}
		if (type.IsArray)
		{
			Type type2 = type.GetElementType();
			Array array = obj as Array;
			Array array2 = Array.CreateInstance(type2, array.Length);
			// The array is registered before its elements are cloned, so an element that refers
			// back to it resolves to the new array.
			ExMethode.cloneVisited[obj] = array2;
			for (int i = 0; i < array.Length; i++)
			{
				array2.SetValue(ExMethode.CloneProcedure(array.GetValue(i)), i);
			}
			return array2;
		}
		if (!type.IsClass && !type.IsValueType)
		{
			throw new ArgumentException("The object is unknown type");
		}
		// Unity objects such as components and assets are kept by reference, not duplicated.
		if (obj is UnityEngine.Object)
		{
			return obj;
		}
		// This needs a parameterless constructor for class types; without one,
		// Activator.CreateInstance throws.
		object obj2 = Activator.CreateInstance(obj.GetType());
		// The copy is registered before its fields are cloned so that self-references resolve to
		// it.
		ExMethode.cloneVisited[obj] = obj2;
		FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
		foreach (FieldInfo fieldInfo in fields)
		{
			object value = fieldInfo.GetValue(obj);
			// Null fields are skipped and keep whatever value the constructor gave the new
			// instance.
			if (value != null)
			{
				fieldInfo.SetValue(obj2, ExMethode.CloneProcedure(value));
			}
		}
		return obj2;
	}

	public static Vector3[] toVecterArray(this Transform[] tr)
	{
		Vector3[] array = new Vector3[tr.Length];
		for (int i = 0; i < tr.Length; i++)
		{
			array[i] = tr[i].position;
		}
		return array;
	}

	public static bool CheckAll(this bool[] ts, bool bl)
	{
		foreach (bool flag in ts)
		{
			if (flag != bl)
			{
				return false;
			}
		}
		return true;
	}

	public static List<Transform> GetAllTransforms(this Transform inTransform)
	{
		List<Transform> list = new List<Transform>();
		foreach (object obj in inTransform)
		{
			Transform transform = (Transform)obj;
			if (transform != null)
			{
				list.Add(transform);
			}
			// Depth-first order, with each child followed by its descendants, and the root itself
			// is excluded. For a root with children B and D, where B has child C, the result is B,
			// C, D.
			list.AddRange(GetAllTransforms(transform));
		}
		return list;
	}

	public static bool isBelow(this CollisionFlags c)
	{
		return (c & CollisionFlags.Below) == CollisionFlags.Below;
	}

	public static bool inRange(this int c, int minInclude, int maxInclude)
	{
		return c >= minInclude && c <= maxInclude;
	}

	public static void RemoveAll<K, V>(this IDictionary<K, V> dict, Func<K, V, bool> match)
	{
		// ToArray takes a snapshot of the keys, so removing entries does not change the collection
		// being enumerated.
		foreach (K key in dict.Keys.ToArray().Where((K candidate) => match(candidate, dict[candidate])))
		{
			dict.Remove(key);
		}
	}

	public static void StartCoroutineDelay(this MonoBehaviour mono, float delay, IEnumerator routine)
	{
		mono.StartCoroutine(ExMethode.delayRoutine(delay, routine));
	}

	private static IEnumerator delayRoutine(float delay, IEnumerator routine)
	{
		// After the wait, yielding the IEnumerator makes Unity run it as a nested coroutine on
		// mono, and it ends with that object like any coroutine started there.
		yield return new WaitForSeconds(delay);
		yield return routine;
		yield break;
	}
}
