using System.Collections;
using System.Collections.Generic;
using System.IO;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Start
{
    public class ProfileTests
    {
        [Fact]
        public void AProfileCreatedThroughTheProfileEventsIsSavedListedLoadedAsTheMostRecentAndLeavesTheMenuForTheGarage()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            // Twenty frames let the start finish and reach the menu before profile events arrive.
            Engine.Run(20);

            Hashtable load = new Hashtable();
            load["slotNum"] = 1;
            load["profileName"] = "Ada";
            // LOAD with a slot and name creates the profile if none exists, then leaves the menu
            // for the garage.
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.LOAD, new ActionEventArgs(load));
            Engine.Frame();

            Assert.IsType<GameGarageState>(game.GameFSM.CurrentState);
            string saves = Path.Combine(StartScene.UserPath, "saves");
            // The save file is named <slot>_QRCSAVESLOT_<name>.qrc.
            Assert.True(File.Exists(Path.Combine(saves, "1_QRCSAVESLOT_Ada.qrc")));

            Hashtable peek = new Hashtable();
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(peek));
            // PEEK fills the given table with one entry per slot under "profileDatas".
            List<Hashtable> slots = (List<Hashtable>)peek["profileDatas"];
            Assert.Equal("Ada", slots.Find(slot => (int)slot["slotNum"] == 1)["profileName"]);

            // A fresh manager over the same folder stands for a restart. The path ends in a
            // separator.
            ProfileManager afterRestart = new ProfileManager(saves + "/");
            Assert.True(afterRestart.SelectMostRecentProfile());
            Assert.Equal("Ada", afterRestart.ActiveProfile.Name);
        }

        [Fact]
        public void ANewProfileOverAUsedSlotMovesTheOldSaveIntoTheBackupFolder()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            string saves = Path.Combine(StartScene.UserPath, "saves");

            Assert.True(game.ProfileManager.CreateProfile("Ada", 1));
            Engine.Frame();
            // The slot screen lists the slots, then the player picks the used one for a new profile.
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(new Hashtable()));
            Assert.True(game.ProfileManager.CreateProfile("Bob", 1));
            Engine.Frame();

            // The old save moves to backup with a suffix after its name. Only the new profile's
            // save stays in the saves folder.
            Assert.Single(Directory.GetFiles(Path.Combine(saves, "backup"), "1_QRCSAVESLOT_Ada_*.qrc"));
            Assert.Equal(new[] { Path.Combine(saves, "1_QRCSAVESLOT_Bob.qrc") }, Directory.GetFiles(saves, "*.qrc"));
        }
    }
}
