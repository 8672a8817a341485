// Stand-in for ClockStone Audio Toolkit's PoolableReference<T>: a reference that gives null once its object is gone.
using UnityEngine;

public class PoolableReference<T> where T : Component
{
	T mRef;

	public PoolableReference(T reference)
	{
		mRef = reference;
	}

	public T Get()
	{
		if (mRef == null) return null;
		return mRef;
	}
}
