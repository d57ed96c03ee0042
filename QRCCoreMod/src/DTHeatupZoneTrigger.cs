/*
 * Every physics step that a collider with a listed tag stays inside the trigger, the
 * DTHeatupTargetBehaviour on that collider's root object is heated by heatPerSecond times
 * Time.deltaTime.
 */
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

internal class DTHeatupZoneTrigger : MonoBehaviour {

	public string[] WhiteTags = new string[] { "RacerBody" };
	public float heatPerSecond = 10.0f;

	void OnTriggerStay(Collider other) {
		if (this.IsInWhiteTagList(other.tag)) {
			this.AffectTarget(other.transform.root.gameObject, false);
		}
	}

	private void AffectTarget(GameObject targetObj, bool state) {
		DTHeatupTargetBehaviour playerObj = targetObj.GetComponent<DTHeatupTargetBehaviour>();
		if (playerObj != null) {
			// Example: 10 per second with a delta time of 0.02 adds 0.2.
			playerObj.Heatup(this.heatPerSecond * Time.deltaTime);
		}
	}

	private bool IsInWhiteTagList(string tag) {
		// A null or empty list matches no tag.
		if (this.WhiteTags != null && this.WhiteTags.Length > 0) {
			foreach (string whiteTag in this.WhiteTags) {
				if (tag == whiteTag) {
					return true;
				}
			}
		}
		return false;
	}
}
