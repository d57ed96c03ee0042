/*
 * Holds three public, assignable values; Equals compares them pairwise with each value's own
 * Equals and is true only when all three match.
 */
using System;

/// <summary>
/// A simple mutable tuple of three items.
/// </summary>
public class Triple<T1, T2, T3> {

    public T1 first;
    public T2 second;
    public T3 third;

    public Triple(T1 t1, T2 t2, T3 t3) {
        this.first= t1;
        this.second= t2;
        this.third= t3;
    }

    public bool Equals(Triple<T1, T2, T3> other) {
        return other.first.Equals(this.first) &&
                other.second.Equals(this.second) &&
                other.third.Equals(this.third);
    }
}
