/*
 * Scales a racer engine's top speed, and its steering while the racer is below its current top
 * speed, by two factors, hooking into the engine's modify callbacks between OnAdd and OnRemove.
 */
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;
/// <summary>
/// Modifier to manage racer speed and steering attributes
/// </summary>
public class CourierModifier : ARacerModifier
{
	private IRacerEngine engine;
	private float speedFactor;
	private float steerFactor;

	public CourierModifier(IRacerEngine target, float speedFactor, float steerFactor)
	{
		this.engine = target;
		this.speedFactor = speedFactor;
		this.steerFactor = steerFactor;
		this.character = ModifierCharacter.NONE;

		priority = 4;
	}

	/// <summary>
	/// The factors are read on every callback, so new values apply from the next one;
	/// CourierRacerBehaviour passes 1 minus loss rate times held count, so rate 0.1 with 2 held
	/// gives 0.8.
	/// </summary>
	public void SetValues(float speedFactor, float steerFactor)
	{
		this.speedFactor = speedFactor;
		this.steerFactor = steerFactor;
		this.IsEnabled = false;
		this.IsEnabled = true;
	}

	private void ModEngineTopSpeed(ref float oldValue)
	{
		if (IsEnabled)
		{
			oldValue *= speedFactor;
		}
	}

	private void ModEngineSteering(ref float oldValue)
	{
		if (IsEnabled && engine.CurrentSpeed < engine.CurrentTopSpeed)
		{
			oldValue *= steerFactor;
		}
	}

	public override void OnAdd(IRacerModifierList list)
	{
		engine.ModifyTopSpeed += ModEngineTopSpeed;
		engine.ModifySteering += ModEngineSteering;
	}

	public override void OnRemove(IRacerModifierList list)
	{
		engine.ModifyTopSpeed -= ModEngineTopSpeed;
		engine.ModifySteering -= ModEngineSteering;
	}

	public override int GetModifierTypeAsInt()
	{
		return -1;
	}
}
