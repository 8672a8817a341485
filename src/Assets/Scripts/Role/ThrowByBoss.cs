/*
 * Stores the lane index a boss-thrown object was aimed at.
 */
using UnityEngine;

public class ThrowByBoss : MonoBehaviour 
{
    public int mTargetPos;
}
