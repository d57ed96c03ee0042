/*
 * Scales a racer's top speed and steering by two factors. It hooks the engine's modify events in
 * OnAdd and unhooks them in OnRemove. Dropper creates one per racer and later only calls
 * SetValues, so the factors can change without re-adding the modifier.
 */
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

 public class DropperModifier : ARacerModifier
    {
		private IRacerEngine engine;
		private float speedFactor;
		private float steerFactor;

		public DropperModifier(IRacerEngine target, float speedFactor, float steerFactor)
		{
			engine = target;
			this.speedFactor = speedFactor;
			this.steerFactor = steerFactor;
			character = ModifierCharacter.NONE;
			priority = 4;
		}

		/// <summary>
		/// Disables the modifier while the factors change and always leaves it enabled afterwards,
		/// even if it was disabled before.
		/// </summary>
		public void SetValues(float speedFactor, float steerFactor)
		{
			IsEnabled = false;
			this.speedFactor = speedFactor;
			this.steerFactor = steerFactor;
			IsEnabled = true;
		}

		private void ModEngineTopSpeed(ref float oldValue)
		{
			if (IsEnabled)
				oldValue = oldValue * speedFactor;
		}

		/// <summary>
		/// Steering is boosted only while the racer is below its current top speed; at or above it,
		/// steering is left unchanged.
		/// </summary>
		private void ModEngineSteering(ref float oldValue)
		{
			if (IsEnabled && engine.CurrentSpeed < engine.CurrentTopSpeed)
			{
				oldValue = oldValue * steerFactor;
			}
		}

		public override void OnAdd(IRacerModifierList list)
		{
			engine.ModifyTopSpeed += new FloatModHandler(ModEngineTopSpeed);
			engine.ModifySteering += new FloatModHandler(ModEngineSteering);
		}

		public override void OnRemove(IRacerModifierList list)
		{
			// A fresh delegate for the same method on this instance compares equal, so this
			// removes the handler added in OnAdd.
			engine.ModifyTopSpeed -= new FloatModHandler(ModEngineTopSpeed);
			engine.ModifySteering -= new FloatModHandler(ModEngineSteering);
		}

		public override int GetModifierTypeAsInt()
		{
			return -1;
		}
    }
