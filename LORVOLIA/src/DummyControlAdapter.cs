using QRCModuleInterface;

/// <summary>
/// Default adapter that does nothing if no control adapter is given.
/// </summary>
class DummyControlAdapter: IRacerControlAdapter {
    /// <summary>
    /// Every command is ignored, so a racer using this adapter never responds.
    /// </summary>
    public virtual void SetAxes(float[] values) { }
    public virtual void SetBoost(bool state) { }
    public virtual void FlipOver() { }
    public virtual void DashLeft() { }
    public virtual void DashRight() { }
    public virtual void FireWeapons() { }
    public virtual void SetAutoFire(bool state) { }
    public virtual void NosePitchUp() { }
    public virtual void NosePitchDown() { }
    public virtual void NosePitchNone() { }
    public virtual void UsePickup() { }
    public virtual void ActivatePickup(int index) { }
    public virtual void NextPickup() { }
    /// <summary>
    /// DropPickup should launch the pickuped object in the order it was picked up in.
    /// E.g. you got some mines and then a shield. The first drop should launch the mine,
    /// while the seconds drop launches the shield.
    /// 
    /// Hint: Act like a stack, always dropping the last object on the stack.
    /// </summary>
    public virtual void DropPickup() { }
    /// <summary>
    /// Resets nothing, since this adapter holds no state.
    /// </summary>
    public virtual void Reset() { }
}
