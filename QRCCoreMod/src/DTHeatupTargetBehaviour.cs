/*
 * Passes heat from heat zones to the racer's cooler, clamped so the temperature never goes past
 * MaxTemperature; Init must supply the cooler before any Heatup call.
 */
using QRCModuleInterface;
using System.Linq;
using QRCModuleInterface.Racer;
using UnityEngine;

internal class DTHeatupTargetBehaviour : MonoBehaviour {

	IRacerCooler cooler;

	public void Init(IRacerCooler cooler) {
		this.cooler = cooler;
	}

	public void Heatup(float amount) {
		if (this.enabled && this.cooler.CurrentTemperature < this.cooler.MaxTemperature) {
			// Example: at 95 of 100, an amount of 10 raises it by only 5.
			float increase = Mathf.Min(amount, this.cooler.MaxTemperature - this.cooler.CurrentTemperature);
			this.cooler.ChangeTemperature(increase, true);
		}
	}

	void OnDestroy() {
		this.cooler = null;
	}
}
