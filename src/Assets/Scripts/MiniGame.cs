/*
 * A MonoBehaviour base whose Update runs input, logic and camera hooks in that order every frame.
 * Every other member is a virtual default that takes over nothing: the IsTake queries return
 * false, CanBattleBoss returns true, and vectors, speed and distance come back as zero.
 */
using UnityEngine;

public class MiniGame : MonoBehaviour {

    // Awake is called when the script instance is being loaded.
    void Awake () {
        
    }

    // Update is called once every frame
    void Update () {
        // Input runs first so logic can use this frame's input, and the camera updates last so it
        // follows the new state.
        UpdateInput();
        UpdateLogic();
        UpdateCamera();
    }

    public virtual bool CanBattleBoss()
    {
        return true;
    }

    public virtual void Pause()
    {
    }

    public virtual void Continue()
    {
    }

    public virtual bool IsTakePlayerControl()
    {
        return false;
    }

    public virtual float GetSpeed()
    {
        return 0.0f;
    }

    public virtual bool IsTakePlayerPause()
    {
        return false;
    }

    public virtual bool IsTakePositionControl()
    {
        return false;
    }

    public virtual bool IsTakeStrafePositionControl()
    {
        return false;
    }

    public virtual bool IsTakeAirHeightControl()
    {
        return false;
    }

    public virtual bool IsTakeContactYControl()
    {
        return false;
    }

    public virtual bool IsTakeCollideControl()
    {
        return false;
    }

    /// <summary>
    /// The ref parameter lets an override change the caller's height; by default it stays
    /// unchanged.
    /// </summary>
    public virtual void UpdateAirHeight(ref float height)
    { }

    public virtual void UpdateCollide(GameObject obj)
    {
    }

    public virtual bool IsTakeCameraControl()
    {
        return false;
    }

    public virtual bool IsTakeDeathControl()
    {
        return false;
    }

    public virtual void Init()
    {
    }

    public virtual void Destroy()
    {
    }

    public virtual void Revive()
    {
    }
    public virtual void Dead()
    {
    }

    /// <summary>
    /// By default the position is ignored, the rotation is left as passed, and the zero vector is
    /// returned.
    /// </summary>
    public virtual Vector3 GetStrafePosition(Vector3 position, ref Quaternion rotation)
    {
        return Vector3.zero;
    }

    public virtual void UpdateLogic()
    {

    }

    public virtual void UpdateInput()
    {
        
    }

    public virtual void UpdateCamera()
    {
        
    }

    /// <summary>
    /// Returns null by default, so no region is produced unless a subclass overrides this.
    /// </summary>
    public virtual Region GenNewRegion()
    {
        return null;
    }

    public virtual string GetNewRegionName()
    {
        return string.Empty;
    }

    /// <summary>
    /// By default the ref arguments are left as passed and 0 is returned.
    /// </summary>
    public virtual float ForwardObject(float distance, ref Vector3 position, ref Quaternion rotation, ref Vector3 updir)
    {
        return 0.0f;
    }
    
    public virtual Vector3 CalculatePlayerPosition()
    {
        return Vector3.zero;
    }
}
