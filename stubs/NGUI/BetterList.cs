// Stand-in for NGUI's BetterList<T>: a growable array with a public size.
public class BetterList<T>
{
	/// <summary>
	/// Unlike NGUI's Clear, which only sets size to 0, this also empties the buffer.
	/// </summary>
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[8];
		else if (size == buffer.Length) System.Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public void RemoveAt(int index)
	{
		if (buffer == null || index < 0 || index >= size) return;
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public void Clear()
	{
		size = 0;
		if (buffer != null) System.Array.Clear(buffer, 0, buffer.Length);
	}
}
