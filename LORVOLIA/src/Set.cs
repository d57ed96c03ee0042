/*
 * A List whose Add and AddRange skip items Contains already finds, so entries added through them
 * stay unique.
 */
using System.Collections;
using System.Collections.Generic;

public class Set<T>: List<T> {

	public Set(): base() { }

	public Set(IEnumerable<T> c): base() {
		foreach(T t in c) {
			Add(t);
		}
	}

	public Set(int size): base(size) {
	}

	public new void Add(T o) {
		if(!Contains(o)) {
			base.Add(o);
		}
	}

	public new void AddRange(IEnumerable<T> c) {
		foreach(T o in c) {
			Add(o);
		}
	}

}
