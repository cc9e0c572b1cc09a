/*
 * Extension helpers treat a List as a queue or a stack: Enqueue and Push both append, Dequeue
 * removes index 0 and Pop removes the last element. Last, Dequeue and Pop return default(Type) on
 * an empty list instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace BradeRel.Unity {
	public static class ListHelper {

		// // 要素がない
		public static bool IsEmpty<Type>(this ICollection<Type> list) {
			return (list.Count <= 0);
		}
		// // 一番最後
		public static Type Last<Type>(this List<Type> list) {
			if(list.Count <= 0) {
				return default(Type);
			} else {
				return list[list.Count - 1];
			}
		}

		// // Enqueue
		public static void Enqueue<Type>(this List<Type> list, Type obj) {
			list.Add(obj);
		}
		public static Type Dequeue<Type>(this List<Type> list) {
			if (list.Count <= 0) {
				return default(Type);
			} else {
				var o = list[0];
				// RemoveAt(0) shifts every remaining element down one slot, so each Dequeue takes
				// time linear in the list length.
				list.RemoveAt(0);
				return o;
			}
		}

		// // Push
		public static void Push<Type>(this List<Type> list, Type obj) {
			list.Add(obj);
		}
		public static Type Pop<Type>(this List<Type> list) {
			if (list.Count <= 0) {
				return default(Type);
			} else {
				var o = list[list.Count-1];
				list.RemoveAt(list.Count - 1);
				return o;
			}
		}
	}
}
