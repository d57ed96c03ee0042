/*
 * Base for Unity GUI panels that show one racer, one match or both. Init stores a GUI helper and
 * the observed objects. SetVisible shows the GameObject only when the caller asks, IsActivated is
 * set and Init has succeeded, and it drives the subclass hooks. LateUpdate calls OnUpdate on a
 * timer. Text, slider and sprite calls go through the helper and are dropped while no helper is
 * set. DeInit also runs on destroy, and it hides the panel before it clears the references.
 */
using QRCModuleInterface;
using UnityEngine;

// This is an abstract MonoBehaviour GUI controller specialized for the use with Player objects.
public abstract class AbstractRacerGuiController : MonoBehaviour
{
	// local data:
	protected IGuiHelper guiHelper;
	
	public IPlayer Player { get; private set; }
	public AGameMode Match { get; private set; }
	
	// Cameras:
	protected Camera GameCam
	{
		get
		{
			return (guiHelper != null) ? guiHelper.GameCamera : null;
		}
	}
	
	protected Camera GuiCam
	{
		get
		{
			return (guiHelper != null) ? guiHelper.GuiCamera : null;
		}
	}
	
	public bool IsInitialized { get; private set; }
	public bool IsActivated { get; set; }
	
	// Code:
	protected string TimeStringFromSeconds(float seconds)
	{
		// Builds a clock string from the minute, second and millisecond parts. For example, 75.456
		// s gives 1, 15 and 456, the text "456" is cut to "45", and the result is "01:15:45".
		System.TimeSpan TS = System.TimeSpan.FromSeconds(seconds);
		
		string tenth = TS.Milliseconds.ToString("000");
		tenth = tenth.Substring(0, 2);
		
		return string.Format("{0:00}:{1:00}:{2:00}", TS.Minutes, TS.Seconds, tenth);
	}

	public bool Init(IGuiHelper guiHelper, AGameMode observedMatch)
	{
		return Init(guiHelper, observedMatch, null);
	}
	
	public bool Init(IGuiHelper guiHelper, IPlayer observedPlayer)
	{
		return Init(guiHelper, null, observedPlayer);
	}
	
	public bool Init(IGuiHelper guiHelper, AGameMode observedMatch, IPlayer observedPlayer)
	{
		// Succeeds only once until DeInit. When a match and a player are given, the player must be
		// one of its players.
		if(!IsInitialized && CheckValidity(observedMatch, observedPlayer))
		{
			Match = observedMatch;
			Player = observedPlayer;
			this.guiHelper = guiHelper;
			IsInitialized = true;

			return true;
		}
		return false;
	}
	
	public bool ObservePlayer(IPlayer observedPlayer)
	{
		if(IsInitialized && CheckValidity(Match, observedPlayer))
		{
			// Hides the panel so the subclass gets OnDeactivation for the old player. It then
			// restores the earlier shown state, which passes through the IsActivated check in
			// SetVisible again.
			bool iv = this.gameObject.active;
			SetVisible(false);
			Player = observedPlayer;
			SetVisible(iv);

			return true;
		}
		return false;
	}
	
	public void DeInit()
	{
		// Runs while IsInitialized is still true, so the subclass gets OnDeactivation before the
		// references are cleared.
		SetVisible(false);
		IsInitialized = false;
		Player = null;
		Match = null;
	}
	
	public void SetVisible(bool state)
	{
		bool ef = state && IsActivated;
		this.gameObject.SetActiveRecursively(ef && IsInitialized);
		if (IsInitialized)
		{
			// Each activation here follows a deactivation, and the labels refresh at once instead
			// of waiting for the LateUpdate timer.
			if (ef)
			{
				OnDeactivation();
				OnActivation();
				OnUpdate();
			}
			else
			{
				OnDeactivation();
			}
		}
	}
	
	private bool CheckValidity(AGameMode pMatch, IPlayer pPlayer)
	{
		// With no match, any player is accepted. With no player, any match is accepted.
		return (pMatch == null || pPlayer == null || pMatch.Players.Contains(pPlayer));
	}
	
	float timeUntilLabelUpdate = 0;
	public float updateDelay = 0.1f;
	
	protected abstract void OnActivation();
	protected abstract void OnDeactivation();
	protected abstract void OnUpdate();
	
	private void LateUpdate()
	{
		// The countdown starts at zero, so the first LateUpdate calls OnUpdate. After that it runs
		// about every updateDelay seconds, or on every frame if the delay is zero or less.
		if(timeUntilLabelUpdate >= 0)
			timeUntilLabelUpdate -= Time.deltaTime;

		if(timeUntilLabelUpdate <= 0)
		{
			OnUpdate();
			timeUntilLabelUpdate = updateDelay;
		}
	}
	
	private void OnDestroy()
	{
		DeInit();
	}

	protected void SetObjectActive(GameObject guiObject, bool state)
	{
		if (guiObject != null)
		{
			guiObject.SetActiveRecursively(state);
		}
	}

	protected void SendObjectMessage(GameObject guiObject, string message)
	{
		if (guiObject != null)
		{
			guiObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		}
	}

	protected void SetText(GameObject labelObject, string text)
	{
		SetText(labelObject, text, false);
	}

	protected void SetText(GameObject labelObject, string text, bool isLv)
	{
		if (labelObject != null && guiHelper != null)
		{
			guiHelper.SetText(labelObject, text, isLv);
		}
	}

	protected void SetSlider(GameObject sliderObject, float val)
	{
		if (sliderObject != null && guiHelper != null)
		{
			guiHelper.SetSlider(sliderObject, val);
		}
	}
	
	protected void SetSprite(GameObject spriteObj, string name)
	{
		if(guiHelper != null)
		{
			guiHelper.SetSprite(spriteObj, name);
		}
	}

	protected GameObject FindChildRecursively(string name)
	{
		// Passing true also searches inactive children, and the panel's own transform is included.
		// The first exact name match wins, and null means nothing matched.
		Transform[] children = this.gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform t in children)
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}
	
	public virtual void SetParameter(System.Collections.Hashtable data)
	{
	}
}
