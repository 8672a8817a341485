/*
 * Trigger for the end of a fall that only writes a debug log.
 */
using UnityEngine;

public class LandFallEnd : LandObjScript {
	public override void _Trigger()
	{
		Debug.Log("endend");
    }
}
