/// <summary>
/// The output side of the racer inputs: RacerInputs hands the polled input to it, and it drives
/// the racer (DirectControlAdapter) or does nothing (DummyControlAdapter).
/// </summary>
public interface IRacerControlAdapter
{
	/// <summary>Vertical, horizontal, airbrake left, airbrake right.</summary>
	void SetAxes(float[] values);
	void SetBoost(bool state);
	void FireWeapons();
	void SetAutoFire(bool state);
	void UsePickup();
	void ActivatePickup(int index);
	void NextPickup();
	void DropPickup();
	void Reset();
}
