/*
 * Keeps one NBT node per save version inside a ProfileData and replays those nodes into subclass
 * state. The constructor applies defaults, then, if the data is valid, loads the nodes in
 * ascending order of their lastSave counters, so the most recently written node is applied last.
 * Save raises that counter, fills and stamps every existing node, persists the data and brackets
 * the work with started and finished profile events.
 */
using System;
using System.Collections.Generic;

using LORVOLIA.GameIndependent.Shared.DebugLog;

public abstract class AbstractProfile
{
	private readonly ProfileData data;
	private string profileName;
	private int lastSave = 0;
	
	/// <summary>
	/// Highest version index. The loops run from 0 through this value inclusive, so with three enum
	/// members they cover indices 0, 1 and 2.
	/// </summary>
	public static readonly int CurrentVersion = (int)SAVEVERSIONHISTORY.UpdateToSaveSlots;

	public string Name
	{
		get { return this.profileName; }
		// Null or empty names are ignored and the previous name is kept.
		set { if(!string.IsNullOrEmpty(value)) this.profileName = value; }
	}
	
	public string DateTimeCreated { get; protected set; }
	public string DateTimeLastSaved { get; protected set; }	
	
	public int LatestVersionAtLoad
	{
		get
		{
			return this.data.LatestVersionAtLoad;
		}
	}
	
	public AbstractProfile(ProfileData data)
    {
        this.data = data;
		
		this.LoadDefaults();
		
        if (!this.data.IsValid)
            return;
		
		for(int i = 0; i <= CurrentVersion; i++)
		{
			NBTNode node = data.GetVersioned(i);
			
			// Takes the largest counter so the next Save continues above it; a node without the
			// key counts as 0.
			lastSave = Math.Max(lastSave, node.GetChildValue<int>("lastSave", 0));
		}
		
		List<int> versionIndices = new List<int>();
		
		for(int i = 0; i <= CurrentVersion; i++)
		{
			versionIndices.Add(i);
		}
		
		// For example, counters 3, 5 and 1 for versions 0, 1 and 2 give the load order 2, 0, 1.
		versionIndices.Sort(delegate(int x, int y)
		{
			NBTNode xNode = data.GetVersioned(x);
			NBTNode yNode = data.GetVersioned(y);
			
			return xNode.GetChildValue<int>("lastSave", 0) - yNode.GetChildValue<int>("lastSave", 0);
		});
		
		foreach(int version in versionIndices)
        {
            this.LoadVersion(version, data.GetVersioned(version));
        }
    }

	protected abstract void LoadVersion (int version, NBTNode source);
	
	protected abstract void StoreVersion (int version, NBTNode target);

	protected abstract void LoadDefaults ();
	
	public abstract void ConnectEventHandlers();
	public abstract void DisConnectEventHandlers();
	
	public bool Save()
	{
		DebugLog.Info("Saving...");
		EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILE_SAVE_STARTED);
		
		Game.Instance.RunLater(() =>
		{
			try
			{
				// Incremented once per save, so every node written in this pass gets the same new
				// value.
				lastSave++;
				
				for(int i = 0; i <= CurrentVersion; i++)
				{
					NBTNode node = data.GetVersioned(i);
					
					if(node != null)
					{
						StoreVersion(i, node);
						
						node.SetChildValue("lastSave", lastSave);
					}
				}
				
				data.Save();
			}
			catch (Exception ex)
			{
				// Failures are only logged, and the finished event below is still scheduled.
				DebugLog.Error("Could not save profile " + this.Name, ex);
			}
			
			//to make sure it looks like Profile is save in UI
			Game.Instance.RunLater(() => EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILE_SAVE_FINISHED), 2f);
		}, 0f);
		
		// Returns true as soon as the work is scheduled, whatever happens inside the deferred
		// save.
		return true;
	}

	public enum SAVEVERSIONHISTORY
	{
		BaseSaveSystem,
		TestForVersioning,
		UpdateToSaveSlots
	}
}
