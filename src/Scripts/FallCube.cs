/*
 * Component that only stores a public float length, defaulting to zero.
 */
using UnityEngine;

public class FallCube : MonoBehaviour
{
	public float mLength = 0;
}
