using System.Collections;
using System.Collections.Generic;
using System;
using QRCModuleInterface.RacerModifiers;
using QRCModuleInterface.Racer;

/// <summary>
/// List for ARacerModifier instances, representing a racer's current modifiers.
/// </summary>
public class ModifierList : IEnumerable, IRacerModifierList {
    private List<ARacerModifier> modifiers = new List<ARacerModifier>();
    /// <summary>
    /// Holds each modifier type that has at least one enabled instance, and no type more than once;
    /// prohibitors are checked against this list.
    /// </summary>
    private List<Type> activeModTypes = new List<Type>();
    
    /// <summary>
    /// The lock object for threadsafety
    /// </summary>
    private readonly object MY_LOCK = new object();

	/// <summary>
	/// Event indicating that a modifier was added to the list.
	/// </summary>
	public event EventHandler<ModifierListChangedEventArgs> ModifierAdded;

	/// <summary>
	/// Event indicating that a modifier was removed from the list.
	/// </summary>
	public event EventHandler<ModifierListChangedEventArgs> ModifierRemoved;

	/// <summary>
	/// Event indicating that a modifier was updated.
	/// </summary>
	public event EventHandler<ModifierListChangedEventArgs> ModifierUpdated;

	/// <summary>
	/// Implementation of the IEnumerable.GetEnumerator() method.
	/// </summary>
	/// <returns>An enumerator for the internal List.</returns>
    IEnumerator IEnumerable.GetEnumerator() {
        return modifiers.GetEnumerator();
    }
    
    /// <summary>
    /// This eventhandler will be added to every modifier added to this list. So whenever the bool IsEnabled of the
    /// modifier is changed, this method will be called and it will be removed from the  or added to the ActiveModifiers.
    /// </summary>
    /// <param name='sender'>
    /// Sender.
    /// </param>
    /// <param name='e'>
    /// EventArgs.
    /// </param>
    private void HandleEnabledChange(object sender, EventArgs e)  {
        // Every sender must be an ARacerModifier; this handler is attached only in Add.
        ARacerModifier mod = (ARacerModifier)sender;
        Type modType = mod.GetType();
        
        // Do some list manipulation if neccessary
        // If a certain type is enabled, add it to the list if it isn't in yet already.
        if(mod.IsEnabled && !activeModTypes.Contains(modType)) {
            lock(MY_LOCK) {
                activeModTypes.Add(mod.GetType());                
            }
        }
        
        // otherwise check if it really is disabled an remove it, if it is.
        if(!mod.IsEnabled) {
            bool delete = false;
            
            lock(MY_LOCK) {
                // Check whether one of the modifiers of this type has IsEnabled == true
                foreach(ARacerModifier m in modifiers) {
                    // The flag name is inverted: true means another enabled instance exists and
                    // the type must stay active.
                    if(m.GetType() == modType && m.IsEnabled) {
                        delete = true;
                    }
                }
                // If no such modifier has been found, the mod may be deleted.
                if(!delete) {  
                    // Removed only when no modifier of this exact type is still enabled;
                    // subclasses count as separate types.
                    activeModTypes.Remove(modType);                                            
                }
            }
        }
        
        // Every addiotion or deletion of a modifier type causes a re-check for all prohibitors
        AllModsCheckEnabled();
    }
   
    /// <summary>
    /// Checks whether a modifier is enabled or not, depending on the active modifiers and their prohibitors. 
    /// </summary>
    /// <returns>
    /// Whether this modifier is enabled or not.
    /// </returns>
    /// <param name='mod'>
    /// The modifier to check.
    /// </param>
    private bool ModEnabled(ARacerModifier mod) {
        // Check all prohibitors of the modifier
        foreach(Type pType in mod.prohibitors) {
            // Check the list of active types...
            foreach(Type activeType in activeModTypes) {
                // ...if there is a prohibitor active, return false.
                if(activeType == pType) {
                    return false;
                }
            }
        }
        return true;
    }
    
    /// <summary>
    /// Checks whether all modifiers are enabled or not, depending on the active modifiers and their prohibitors. 
    /// </summary>
    private void AllModsCheckEnabled() {
        foreach(ARacerModifier mod in modifiers) {
            // Runs without the lock and can raise EnabledChanged on every modifier in the list.
            mod.IsEnabled = ModEnabled(mod);
        }
    }
    
    /// <summary>
    /// Adds an ARacerModifier to this list.
    /// </summary>
    /// <param name="modifier">The modifier to add.</param>
    /// <returns>Whether the modifier was successfully added or not.</returns>
    public bool Add(ARacerModifier modifier) {
        if(modifier != null) {
            // Computed before insertion, so a modifier cannot prohibit itself in this check.
            bool enabled = ModEnabled(modifier);
            
            lock(MY_LOCK) {
                // Add it to the list
                modifiers.Add(modifier);
                
                // Add its type to the active types, if enabled
                if(enabled && !activeModTypes.Contains(modifier.GetType())) {
                    activeModTypes.Add(modifier.GetType());
                }
            }
            
            // This call is necessary to check whether adding the modifier activated prohibitors of other modifiers.
            AllModsCheckEnabled();
            
            // OnAdd runs before the handler is attached, so enable changes made inside OnAdd are
            // not tracked by the list.
            modifier.OnAdd(this);
            modifier.IsEnabled = enabled;
            
            // Attaches after IsEnabled is set, so the initial value raises no list update.
            modifier.EnabledChanged += HandleEnabledChange;
            
            // Invoke the permanent event
			if(ModifierAdded != null) {
				ModifierAdded.Invoke(this, new ModifierListChangedEventArgs(modifier));
			}
            
            return true;
        }
        
        return false;
    }
    
    /// <summary>
    /// Removes a modifier from this list.
    /// </summary>
    /// <param name="modifier">The modifier to remove.</param>
    /// <returns>Whether the modifier could be removed or not.</returns>
    public bool Remove(ARacerModifier modifier) {
        // Removing a modifier that is not in the list, including null, returns false and calls
        // nothing.
        if(modifiers.Contains(modifier)) {
            modifier.EnabledChanged -= HandleEnabledChange;
            // OnRemove runs while the modifier is still in the list.
            modifier.OnRemove(this);
                        
            lock(MY_LOCK) {
                modifiers.Remove(modifier);
                

                // Remove the type of the removed modifier from the list of active Types,
                //  if there isn't another modifier of the same type active.
                bool delete = false;
                Type modType = modifier.GetType();
                
                foreach(ARacerModifier m in modifiers) {
                    // Same inverted flag as in HandleEnabledChange: true keeps the type active.
                    if(m.GetType() == modType && m.IsEnabled) {
                        delete = true;
                    }
                }
                
                if(!delete) {             
                    activeModTypes.Remove(modType);                                            
                }
            }
            
            // This call is necessary to check whether removing the modifier released prohibitors of other modifiers.
            AllModsCheckEnabled();
            
            // Invoke the permanent event, if there is a subscriber 
			if(ModifierRemoved != null) {
				ModifierRemoved.Invoke(this, new ModifierListChangedEventArgs(modifier));
			}
            
            return true;
        } else {
            return false;
        }
    } // Remove()
    
    /// <summary>
    /// This should be called by a modifier in order to notify the list that it wants to be updated under certain circumstances. For this case
    /// the modifier is responsible for these circumstances.
    /// </summary>
    /// <param name="modifier">
    /// The modifier to update.
    /// </param>
    public void ModifierUpdate(ARacerModifier modifier) {
		if(ModifierUpdated != null) {
			ModifierUpdated.Invoke(this, new ModifierListChangedEventArgs(modifier));
		}
    } // void ModifierUpdate()
    
    /// <summary>
    /// Checks if there are expired modifiers in this list and removes them if so.
    /// 
    /// NEEDS to be called whenever the modifier list is affected by something that might cause deletion, because this
    /// does not have the ability to observe timesteps on it's own.
    /// </summary>
    public void CheckForExpired() {
        int i = 0;
        
        // Index advances only when nothing was removed, because Remove shifts the later items
        // down.
        while(i < modifiers.Count) {
            // Check whether the modifier expired
            if(modifiers[i].IsExpired) {
                // Delete the mod from the list.
                Remove(modifiers[i]);
            } else {
                i++;
            }
        } // while < Length
    } // void CheckForExpired()
    
    /// <summary>
    /// Removes all modifiers from this list.
    /// </summary>
    public void Clear() {
        while(modifiers.Count > 0) {
            // Expire is called first so the modifier sees itself as expired inside OnRemove.
            modifiers[0].Expire();
            // If removal fails the loop never ends; every modifier in the list is expected to be
            // removable.
            Remove(modifiers[0]);
        }
    } // void Clear()  
    
    /// <summary>
    /// Returns whether the given modifier is contained in the list or not.
    /// </summary>
    /// <param name="modifier">The modifier to look for.</param>
    /// <returns>Whether the modifier is contained or not.</returns>
    public bool Contains(ARacerModifier modifier) {
        return modifiers.Contains(modifier);
    }
    
    /// <summary>
    /// Returns whether a modifier of the given type is contained in the list or not.
    /// </summary>
    /// <param name="type">The type to look for.</param>
    /// <returns>Whether an instance of that type is contained or not.</returns>
    public bool Contains(Type type) {
        foreach(ARacerModifier mod in modifiers) {
            if(mod.GetType() == type) {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Returns an array of all modifiers contained in this list.
    /// </summary>
    /// <returns>An array of all contained modifiers.</returns>
    public ARacerModifier[] GetModifiers() {
        return modifiers.ToArray();
    }
    
    /// <summary>
    /// Returns an array of all modifiers of the specified type, contained in this list.
    /// </summary>
    /// <typeparam name="T">The type of modifiers to search for.</typeparam>
    /// <returns>An array of all matching modifiers.</returns>
    public T[] GetModifiers<T>() where T : ARacerModifier {
        List<T> list = new List<T>();
        
        foreach(ARacerModifier modifier in modifiers) {
            // Exact type match; instances of subclasses of T are not returned.
            if(modifier.GetType() == typeof(T)) {
                list.Add((T)modifier);
            }
        }
        
        return list.ToArray();
    }
    
    /// <summary>
    /// Returns the first matching modifier of the specified type, contained in this list, or null if none was found.
    /// </summary>
    /// <typeparam name="T">The type of modifiers to search for.</typeparam>
    /// <returns>The first matching modifier, or null if none was found.</returns>
    public T GetModifier<T>() where T : ARacerModifier {
        foreach(ARacerModifier modifier in modifiers) {
            if(modifier.GetType() == typeof(T)) {
                return (T)modifier;
            }
        }
        
        return null;
    }
} // ModifierList
