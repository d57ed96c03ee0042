/*
 * Manages player save profiles kept as ".qrc" files in one directory and maps them to numbered
 * save slots through file names of the form "<slot>_QRCSAVESLOT_<name>". The constructor creates
 * the directory, publishes its dispatcher on EventSystem.Profiles, builds the slot table, converts
 * older saves into free slots and then subscribes to peek and load broadcasts. The saveSlots table
 * is the shared state: UpdateSaveSlots rebuilds it from disk, and GetFreeSlotNumber, CreateProfile
 * and the peek handler read it. CreateProfile, SelectMostRecentProfile and load requests all open
 * a profile through SelectProfile, which makes it active, saves it, records it in PlayerPrefs and
 * raises a loaded or error event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.IO;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DebugLog;



public class ProfileManager
{
   public static readonly int MAX_NUM_SAVE_SLOTS = 10;
   public static readonly string QRCSaveIdentString = "QRCSAVESLOT";
   public static readonly string QRCSaveNameSeparator = "_";
   public static readonly string LAST_PROFILE_USED_KEY = "LAST_PROFILE_USED";
   
   #region Fields
   /// <summary>
   /// The profile whose event handlers are currently connected; SelectProfile disconnects it before
   /// replacing it, so only one profile is hooked up at a time.
   /// </summary>
   private AbstractProfile activeProfile = null;
   private ProfileEventDispatcher eventDispatcher = new ProfileEventDispatcher();
   public readonly string Path;
   /// <summary>
   /// Keys are slot numbers 1 to MAX_NUM_SAVE_SLOTS; the value is the profile's file name without
   /// directory or ".qrc", or an empty string when the slot is free.
   /// </summary>
   private SortedList<int,string> saveSlots;
   #endregion
  
   
   #region C'tors
   /// <summary>
   /// Order matters: UpdateSaveSlots must fill saveSlots before UpdateProfilesAgainstLatestVersion,
   /// because that conversion asks GetFreeSlotNumber for target slots.
   /// </summary>
   public ProfileManager(string Path){
      this.Path = Path;
      if(!Directory.Exists(this.Path)) {
         Directory.CreateDirectory(this.Path);
      }
      
      DebugLog.Info("Profile path: "+this.Path);
      EventSystem.Profiles = this.eventDispatcher;
      
      UpdateSaveSlots();
      UpdateProfilesAgainstLatestVersion();
      ConnectEventHandlers();
   }
   #endregion
   
   #region Properties
   public AbstractProfile ActiveProfile {
      get {
         return this.activeProfile;
      }
   }
   #endregion
   
   #region EventHandlers
   private void ConnectEventHandlers(){
      this.eventDispatcher.SubscribeBroadcast(ProfileEventDispatcher.EventType.PROFILES_PEEK,new ActionEventHandler(HandleProfilePeekRequest));
      this.eventDispatcher.SubscribeBroadcast(ProfileEventDispatcher.EventType.LOAD,new ActionEventHandler(HandleLoadProfileRequest));
   }
   #endregion
   
   #region Control
   #region Getter
   /// <summary>
   /// Rescans the directory on every read, so the result reflects files added or removed since the
   /// last call.
   /// </summary>
   public List<string> AvailableProfiles {
      get {
         string[] files = Directory.GetFileSystemEntries(Path,"*"+QRCSaveIdentString+"*.qrc");
         List<string> names = new List<string>();
         foreach( string file in files){
            // Cuts the directory prefix by the length of Path and then drops the last four
            // characters, the ".qrc" extension.
            string name = file.Substring( Path.Length);
            name = name.Remove( name.Length -4 ); // .qrc entfernen;
            names.Add( name);
         }
         return names;
      }
   }
   
   /// <summary>
   /// Rebuilds the table from scratch, so slots whose files were deleted become empty again.
   /// </summary>
   void UpdateSaveSlots() {
      saveSlots = new SortedList<int,string>( ProfileManager.MAX_NUM_SAVE_SLOTS);
      // Create empty splots for save slot numbers
      for( int i = 1; i <= ProfileManager.MAX_NUM_SAVE_SLOTS; i++){
         saveSlots.Add(i,string.Empty);
      }
      
      // Get available profiles, split their save slot string, 
      // if it is a valid saveslot string then add the profile name to this slot
      foreach( string profile in AvailableProfiles) {
         // Splitting into at most three parts keeps underscores in the player name, e.g.
         // "3_QRCSAVESLOT_my_name" gives "3", "QRCSAVESLOT" and "my_name", which puts the file in
         // slot 3.
         string[] Split = profile.Split( ProfileManager.QRCSaveNameSeparator.ToCharArray(),3);
         if( Split.Length > 2) {
            int key = int.Parse(Split[0]);
            if( key > 0 && key <= ProfileManager.MAX_NUM_SAVE_SLOTS
               && Split[1].Equals(ProfileManager.QRCSaveIdentString)){
                  // If two files claim the same slot, the one listed later wins.
                  saveSlots[key] = profile;
            }
         }
      }
      
      // Check if the last profile is in the PlayerPrefs, 
      // if yes, check if its file still exists and if 
      // not, then remove it from the PlayerPrefs
      if( PlayerPrefs.HasKey(ProfileManager.LAST_PROFILE_USED_KEY)){
         string lastProfile = PlayerPrefs.GetString(ProfileManager.LAST_PROFILE_USED_KEY);
         bool deleteStatement = string.IsNullOrEmpty(lastProfile);
         deleteStatement |= !File.Exists(this.Path+"/" + lastProfile +".qrc");
         if(deleteStatement){
            PlayerPrefs.DeleteKey(ProfileManager.LAST_PROFILE_USED_KEY);
         }
      }
   }
   
   /// <summary>
   /// Returns the lowest empty slot number, e.g. 3 when slots 1 and 2 hold profiles, or -1 when
   /// every slot is taken.
   /// </summary>
   public int GetFreeSlotNumber() {
      
      List<int> slots = new List<int>();
      
      foreach( KeyValuePair<int,string> slot in saveSlots) {
         if( string.IsNullOrEmpty( slot.Value )) {
            slots.Add( slot.Key);
         }
      }
      
      if( slots.Count == 0) { // There is no free slot
         return -1;
      }
      // Sortiert die Liste, das niedrigste Element ist an Stelle 0
      slots.Sort();
      // Erste freie Position
      return slots[0];
      
   }
   
   /// <summary>
   /// A slotNum of zero or less asks for the lowest free slot. Returns true once no exception
   /// occurs, whether or not Save succeeded; only a successful save refreshes the slots, updates
   /// PlayerPrefs and raises PROFILE_LOADED.
   /// </summary>
   public bool SelectProfile( int slotNum, string name){
      bool success = false;
      try {
         if( slotNum <= 0) {
            slotNum = this.GetFreeSlotNumber();
         }
         string ProfileName = slotNum.ToString() + ProfileManager.QRCSaveNameSeparator + ProfileManager.QRCSaveIdentString+ ProfileManager.QRCSaveNameSeparator+name;
         
         //Load
         AbstractProfile profile = new QRChampsProfile(new ProfileData(this.Path + "/" + ProfileName +".qrc"));
         // A name stored in the file is kept; the passed name only fills in an empty one.
         if( profile != null && string.IsNullOrEmpty( profile.Name)) {
            profile.Name = name;
         }
         
         //Close down
         if( this.activeProfile != null){
            // Disconnecting before the new profile connects keeps the old one from reacting to
            // events meant for the active profile.
            this.activeProfile.DisConnectEventHandlers();
            this.activeProfile = null;
         }
         
         //Set to active and connect
         this.activeProfile = profile;
         this.activeProfile.ConnectEventHandlers();
         
         if( this.ActiveProfile.Save()) {
            this.UpdateSaveSlots();
            
            // Stores the full base name so SelectMostRecentProfile can later recover both slot and
            // name from it.
            PlayerPrefs.SetString(ProfileManager.LAST_PROFILE_USED_KEY, ProfileName);
            
            Hashtable data = new Hashtable();
            data.Add("Name", name);
            data.Add("Profile", this.activeProfile);
            eventDispatcher.TriggerEvent( this, (int)ProfileEventDispatcher.EventType.PROFILE_LOADED, 
                                          new ActionEventArgs(data));
         }
         
         success = true;
      }catch( Exception ioe){
         // Any failure while opening, switching or saving ends here; listeners get
         // PROFILE_LOAD_ERROR with only the name, and no profile object.
         DebugLog.Error("Could not load profile "+name+": "+ioe.Message,ioe);
         
         Hashtable data = new Hashtable();
         data.Add("Name", name);
         eventDispatcher.TriggerEvent( this, (int)ProfileEventDispatcher.EventType.PROFILE_LOAD_ERROR,
                                       new ActionEventArgs(data));
         
         success = false;         
      }
      return success;
   }
   
   /// <summary>
   /// -1 picks the lowest free slot; if none is free, no profile is created and false is returned.
   /// </summary>
   public bool CreateProfile(string name, int slotNum = -1){
      if( slotNum == -1) {
         slotNum = this.GetFreeSlotNumber();
         if( slotNum == -1) {
            return false;
         }
      }
      
      //   Check if Slotnum is free, if not move old file to backup directory
      if( !string.IsNullOrEmpty(saveSlots[slotNum])){
            var source = Path +"/"+saveSlots[slotNum]+".qrc";
            // The backup name appends a timestamp to the second; if a backup with that exact name
            // already exists, the old file is not moved.
            var target = Path +"/backup/"+ saveSlots[slotNum] + "_"+DateTime.Now.ToString("dd.MM.yyyy_HHmmss") +".qrc";
            if( !File.Exists( target) ) {
               Directory.CreateDirectory( Path +"/backup/");
               File.Move( source, target);
            }
      }
      
      //   Overwrite exisiting file
      return SelectProfile( slotNum, name);
   }
   
   /// <summary>
   /// Parses the stored base name, e.g. "4_QRCSAVESLOT_Ann" gives slot 4 and name "Ann", and
   /// reopens it; returns false when nothing is stored or the stored value is empty.
   /// </summary>
   public bool SelectMostRecentProfile() {
      if( PlayerPrefs.HasKey(ProfileManager.LAST_PROFILE_USED_KEY)){
         string lastProfile = PlayerPrefs.GetString(ProfileManager.LAST_PROFILE_USED_KEY);         
         if( string.IsNullOrEmpty(lastProfile)){
            PlayerPrefs.DeleteKey(ProfileManager.LAST_PROFILE_USED_KEY);
            
            DebugLog.Error("Could not find most recent profile");
            
            Hashtable data = new Hashtable();
            data.Add("Name", string.Empty);
            eventDispatcher.TriggerEvent( this, (int)ProfileEventDispatcher.EventType.PROFILE_LOAD_ERROR,
                                          new ActionEventArgs(data));
            return false;
         }
         string[] Split = lastProfile.Split( ProfileManager.QRCSaveNameSeparator.ToCharArray(),3);
         int slotNum = int.Parse( Split[0]);
     
         // The last split part is the name, which may contain underscores because the split stops
         // at three parts.
         return SelectProfile( slotNum, Split[Split.Length -1]);
      }
      return false;
   }
   
   /// <summary>
   /// Only files whose version at load was below 2 are moved into slots; newer outdated files are
   /// left where they are.
   /// </summary>
   void UpdateProfilesAgainstLatestVersion () {
      Dictionary<string,int> saveProfiles = GetSaveProfilesNeedingUpdate();
      if( saveProfiles.Count > 0) {
         if(!Directory.Exists( this.Path +"backup/")){
            Directory.CreateDirectory( this.Path +"/backup/");
         }
         foreach( KeyValuePair<string,int> profile in saveProfiles){
               if( profile.Value < 2){
                  int slotNum = GetFreeSlotNumber();
                  if( slotNum == -1) {
                     DebugLog.Warn("There are no free save slots, cannot convert save files.");
                     // Stops converting as soon as the slots are full, leaving the remaining old
                     // files untouched.
                     break;
                  }
                  ConvertSaveProfileToSaveSlot(profile.Key, slotNum);
                  // Refreshing after each conversion marks the just-filled slot as taken, so the
                  // next GetFreeSlotNumber returns a different slot.
                  UpdateSaveSlots();
               }
            }
      }
   }
   
   /// <summary>
   /// Copies the old file into the backup directory, renames it into the slot naming scheme, then
   /// reopens it to set its name to the old file name and save it again.
   /// </summary>
   void ConvertSaveProfileToSaveSlot( string fileToConvert, int slotNum){
         string name = System.IO.Path.GetFileNameWithoutExtension( fileToConvert);
         //   Save backup de old Save
         string target = this.Path +"/backup/"+ name + "_"+DateTime.Now.ToString("dd.MM.yyyy_HHmmss") +".qrc";
         if( !File.Exists( target) ) {
            File.Copy( fileToConvert, target);
         }
         
         //   Convert it to a saveslot, write it with the filename to the slot
         string SaveProfile = this.Path +"/" + slotNum.ToString()
            + ProfileManager.QRCSaveNameSeparator + ProfileManager.QRCSaveIdentString
            + ProfileManager.QRCSaveNameSeparator + name + ".qrc";
         File.Move( fileToConvert, SaveProfile);
         
         // Add timestamp, get Backup file 
         AbstractProfile profile = new QRChampsProfile(new ProfileData(SaveProfile));
         if( profile != null ) {
            profile.Name = name;
            profile.Save();   
         }
   }
   
   /// <summary>
   /// Opens every ".qrc" file in the directory, slot files included, and maps each outdated file
   /// path to the version it was loaded with.
   /// </summary>
   Dictionary<string,int> GetSaveProfilesNeedingUpdate() {
      Dictionary<string,int> profilesToConvert = new Dictionary<string, int>();
      foreach(var file in Directory.GetFiles(this.Path,"*.qrc")){
         ProfileData profile = new ProfileData(file);
         if( profile.LatestVersionAtLoad < AbstractProfile.CurrentVersion) {
            profilesToConvert.Add( file, profile.LatestVersionAtLoad);
         }
      }
      return profilesToConvert;
   }
   
   /// <summary>
   /// Fills the caller's list in "profileDatas", reusing a list already supplied or storing a new
   /// one in the event data so the caller can read it back. When "profileName" is present, no
   /// entries are added.
   /// </summary>
   private void HandleProfilePeekRequest( object sender, ActionEventArgs args) {
      if( args != null && args.Data != null) {
         List<Hashtable> profiles = new List<Hashtable>();
         
         if( args.Data.ContainsKey("profileDatas")){
            profiles = args.Data["profileDatas"] as List<Hashtable>;
         }else {
            args.Data["profileDatas"] = profiles;
         }
         
         UpdateSaveSlots();
         
         if( !args.Data.ContainsKey("profileName")){
            
            // Adds one entry per slot in ascending slot order, including empty slots, so the list
            // always has one row for each slot.
            foreach( KeyValuePair<int,string> saveData in saveSlots){
               Hashtable slotData = new Hashtable();
               
               // Save Solt Num
               slotData["slotNum"] = saveData.Key;
               
               if( saveData.Value != string.Empty){
                  
                  
                  QRChampsProfile profile = new QRChampsProfile
                     (new ProfileData( this.Path +"/"+ saveData.Value +".qrc"));
                  if( profile != null ) {

                     // True Name
                     slotData["profileName"] = profile.Name;
                     
                     // Save Medals
                     slotData["medals"] = profile.GetMedalTypeTotals();
                     
                     // Created Date
                     slotData["created"] = profile.DateTimeCreated;
                     
                     // Last Save
                     slotData["lastSave"] = profile.DateTimeLastSaved;
                     
                     // Achievments
                     slotData["achievements"] = profile.GetAchievements().Count;
                  }                  
               }else {
                  // Marks the slot as empty for the caller; no medals, dates or achievements are
                  // set for it.
                  slotData["profileName"] = string.Empty;
               }
               
               profiles.Add( slotData);
            }            
         }
      }
   }
   
   /// <summary>
   /// Expects "slotNum" as a boxed int and "profileName" as a string; an empty name becomes
   /// "Player" plus the slot number, e.g. "Player4".
   /// </summary>
   private void HandleLoadProfileRequest( object sender, ActionEventArgs args) {
      if( args != null && args.Data != null && args.Data.ContainsKey("slotNum")){
         int slotNum = (int)args.Data["slotNum"];
         string name = (string) args.Data["profileName"];
         
         if( name == string.Empty){
            name = "Player"+slotNum;
         }
         
         this.SelectProfile( slotNum, name);
      }
   }
   #endregion
   #endregion
}
