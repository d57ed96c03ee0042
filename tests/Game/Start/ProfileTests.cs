/*
 * Drives the start scene through its profile and game event channels, the way the slot screen and
 * menu would. Each test makes fresh folders, runs the start scene, and advances the engine frame
 * by frame. It then checks the game's state machine, the save files on disk, or components built
 * by hand. The Load helper sends the same slot number and profile name keys that the PROFILES_PEEK
 * listing returns.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Start
{
    public class ProfileTests
    {
        [Fact]
        public void AProfileCreatedThroughTheProfileEventsIsSavedListedLoadedAsTheMostRecentAndLeavesTheMenuForTheGarage()
        {
            // Every test calls StartScene.NewFolders before Run, so each game starts from folders
            // set up for that test alone.
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            // Twenty frames let the menu scene finish loading before the load arrives; the second
            // test covers the opposite order.
            Engine.Run(20);

            Load(1, "Ada");
            // The state change shows only after a frame runs, so the assertion must come after
            // Engine.Frame.
            Engine.Frame();

            Assert.IsType<GameGarageState>(game.GameFSM.CurrentState);
            string saves = Path.Combine(StartScene.UserPath, "saves");
            // The save name is built from the slot and the profile name: slot 1 with "Ada" gives
            // 1_QRCSAVESLOT_Ada.qrc.
            Assert.True(File.Exists(Path.Combine(saves, "1_QRCSAVESLOT_Ada.qrc")));

            Hashtable peek = new Hashtable();
            // PROFILES_PEEK fills the Hashtable it is given; "profileDatas" holds one table per
            // slot, keyed "slotNum" and "profileName".
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(peek));
            List<Hashtable> slots = (List<Hashtable>)peek["profileDatas"];
            Assert.Equal("Ada", slots.Find(slot => (int)slot["slotNum"] == 1)["profileName"]);

            // A second ProfileManager over the same folder stands in for a restart, so it can find
            // Ada only from what was written to disk.
            ProfileManager afterRestart = new ProfileManager(saves + "/");
            Assert.True(afterRestart.SelectMostRecentProfile());
            Assert.Equal("Ada", afterRestart.ActiveProfile.Name);
        }

        // The player's load arrives while the menu scene is still loading.
        [Fact]
        public void AProfileLoadedWhileTheMenuSceneIsStillLoadingStillLeavesTheMenuForTheGarage()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();

            Load(1, "Ada");
            // Here the load event is sent before any frame has run, and only then does the engine
            // run 20 frames.
            Engine.Run(20);

            Assert.IsType<GameGarageState>(game.GameFSM.CurrentState);
        }

        // Once the menu scene is loaded, a posted notice shows in an on-screen message window on the next frame.
        [Fact]
        public void ANoticePostedInTheMenuShowsInAMessageWindow()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            Engine.Run(20);
            // The window and its child label are built by hand and swapped into the feedback
            // system under the on-screen message key, so the test can read what it shows.
            GUI_OnScreenMessage window = new GameObject("OnScreenMessage").AddComponent<GUI_OnScreenMessage>();
            UILabel label = new GameObject("Label").AddComponent<UILabel>();
            label.transform.parent = window.transform;
            game.FeedBackSys.changeAsset(GUIManager.GUI_ON_SCREEN_MESSAGE_WINDOW, window.gameObject);

            Hashtable notice = new Hashtable();
            notice["Message"] = "Controls saved";
            EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.ADD_FEEDBACK, new ActionEventArgs(notice));
            Engine.Frame();

            Assert.Equal("Controls saved", label.text);
            Assert.True(window.gameObject.activeSelf);
        }

        [Fact]
        public void ANewProfileOverAUsedSlotMovesTheOldSaveIntoTheBackupFolder()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            string saves = Path.Combine(StartScene.UserPath, "saves");

            // CreateProfile returns true when the profile is made; both profiles here target slot
            // 1.
            Assert.True(game.ProfileManager.CreateProfile("Ada", 1));
            Engine.Frame();
            // The slot screen lists the slots, then the player picks the used one for a new profile.
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(new Hashtable()));
            Assert.True(game.ProfileManager.CreateProfile("Bob", 1));
            Engine.Frame();

            // Ada's old save must sit in the backup folder under a name with a suffix after the
            // profile name, and only Bob's save may remain in the saves folder.
            Assert.Single(Directory.GetFiles(Path.Combine(saves, "backup"), "1_QRCSAVESLOT_Ada_*.qrc"));
            Assert.Equal(new[] { Path.Combine(saves, "1_QRCSAVESLOT_Bob.qrc") }, Directory.GetFiles(saves, "*.qrc"));
        }

        // The slot screen's load: the profile in the slot, made if the slot is free.
        void Load(int slot, string name)
        {
            Hashtable load = new Hashtable();
            load["slotNum"] = slot;
            load["profileName"] = name;
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.LOAD, new ActionEventArgs(load));
        }
    }
}
