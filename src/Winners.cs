/*
 * A serializable struct holding three ints, named first, second and third.
 */
using System;

[Serializable]
public struct Winners
{
    public int first;
    public int second;
    public int third;
}
