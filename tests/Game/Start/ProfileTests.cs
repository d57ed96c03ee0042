/*
 * Drives the started game's profile flow through the profile and game event dispatchers and checks
 * the results on disk and in the game state machine. Each test calls StartScene.NewFolders before
 * StartScene.Run, because Run builds the game on the temp paths that NewFolders sets. Profiles
 * come either from the LOAD event, through Load, or straight from ProfileManager.CreateProfile.
 * Arcade state goes in through SaveArcadeState, which sends ARCADE_STATE_UPDATE before SAVE. Saved
 * data is read back by a second ProfileManager or ProfileData opened on the same folder, so it
 * sees only what reached the file.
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
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            // These twenty frames let the menu scene load before the load event arrives; the next
            // test sends the event before them instead.
            Engine.Run(20);

            Load(1, "Ada");
            // The assertions below are made after this single frame, so the move to the garage and
            // the save file are expected within it.
            Engine.Frame();

            Assert.IsType<GameGarageState>(game.GameFSM.CurrentState);
            string saves = Path.Combine(StartScene.UserPath, "saves");
            // The save name joins the slot number, a fixed marker and the profile name: slot 1
            // with "Ada" gives 1_QRCSAVESLOT_Ada.qrc.
            Assert.True(File.Exists(Path.Combine(saves, "1_QRCSAVESLOT_Ada.qrc")));

            Hashtable peek = new Hashtable();
            // PROFILES_PEEK fills the Hashtable passed in; its "profileDatas" entry is a list of
            // per-slot Hashtables keyed by "slotNum" and "profileName".
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(peek));
            List<Hashtable> slots = (List<Hashtable>)peek["profileDatas"];
            Assert.Equal("Ada", slots.Find(slot => (int)slot["slotNum"] == 1)["profileName"]);

            // ProfileManager takes the saves folder with a trailing slash.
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

            // The load comes right after Run's single frame, so the remaining twenty frames must
            // finish both the scene load and the profile load.
            Load(1, "Ada");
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
            GUI_OnScreenMessage window = new GameObject("OnScreenMessage").AddComponent<GUI_OnScreenMessage>();
            UILabel label = new GameObject("Label").AddComponent<UILabel>();
            label.transform.parent = window.transform;
            // changeAsset gives the feedback system this window with its child label, so the
            // notice text can be read from the label.
            game.FeedBackSys.changeAsset(GUIManager.GUI_ON_SCREEN_MESSAGE_WINDOW, window.gameObject);

            Hashtable notice = new Hashtable();
            notice["Message"] = "Controls saved";
            EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.ADD_FEEDBACK, new ActionEventArgs(notice));
            Engine.Frame();

            Assert.Equal("Controls saved", label.text);
            Assert.True(window.gameObject.activeSelf);
        }

        // With every slot taken, a new profile asked for in the first free slot is refused.
        [Fact]
        public void ANewProfileInTheFirstFreeSlotIsRefusedWhenNoSlotIsFree()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            // Fills every slot from 1 to MAX_NUM_SAVE_SLOTS, with one frame after each creation.
            for (int slot = 1; slot <= ProfileManager.MAX_NUM_SAVE_SLOTS; slot++)
            {
                Assert.True(game.ProfileManager.CreateProfile("P" + slot, slot));
                Engine.Frame();
            }
            // The peek comes before the create call, as the slot screen does; its result Hashtable
            // is thrown away.
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.PROFILES_PEEK, new ActionEventArgs(new Hashtable()));

            // Called without a slot number, CreateProfile looks for a free slot and returns false
            // when there is none.
            Assert.False(game.ProfileManager.CreateProfile("Extra"));
        }

        /// <summary>
        /// Creating Bob in Ada's slot moves Ada's save into saves/backup under a name that keeps
        /// the slot and profile name and adds a suffix, which the wildcard matches; afterwards the
        /// saves folder holds only Bob's file.
        /// </summary>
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

            Assert.Single(Directory.GetFiles(Path.Combine(saves, "backup"), "1_QRCSAVESLOT_Ada_*.qrc"));
            Assert.Equal(new[] { Path.Combine(saves, "1_QRCSAVESLOT_Bob.qrc") }, Directory.GetFiles(saves, "*.qrc"));
        }

        // What the arcade screens keep in the profile: the mode, the tier and the mode's parameter values.
        [Fact]
        public void TheArcadeStateSavedWithAProfileIsThereAgainWhenTheProfileIsLoaded()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            Assert.True(game.ProfileManager.CreateProfile("Ada", 1));
            // Four value types are checked here (int, float, bool and an enum), and each must come
            // back equal.
            Dictionary<string, object> parameters = new Dictionary<string, object> { { "Laps", 3 }, { "Duration", 90f }, { "HideRanking", true }, { "Direction", TrackDirection.BACKWARD } };
            Hashtable details = new Hashtable();
            details["GameMode"] = "SingleRace";
            details["Tier"] = 2;
            details["ParameterValues"] = parameters;
            SaveArcadeState(details);

            // Selecting the most recent profile on a new manager reads Ada's saved file back
            // before the arcade state is requested.
            Assert.True(new ProfileManager(Path.Combine(StartScene.UserPath, "saves") + "/").SelectMostRecentProfile());
            Hashtable request = new Hashtable();
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.REQUEST_ARCADE_STATE_DATA, new ActionEventArgs(request));
            // REQUEST_ARCADE_STATE_DATA answers by putting the stored details under
            // "CachedDetails" in the Hashtable passed in.
            Hashtable back = (Hashtable)request["CachedDetails"];

            Assert.Equal("SingleRace", back["GameMode"]);
            Assert.Equal(2, back["Tier"]);
            Assert.Equal(parameters, (Dictionary<string, object>)back["ParameterValues"]);
        }

        // A saved mode state holding a type that the modes never store is refused when the profile loads.
        [Fact]
        public void AProfileWhoseArcadeStateHoldsATypeTheModesDoNotStoreIsNotLoaded()
        {
            StartScene.NewFolders();
            global::Game game = StartScene.Run();
            Assert.True(game.ProfileManager.CreateProfile("Ada", 1));
            Hashtable details = new Hashtable();
            details["Version"] = new System.Version(1, 2);
            SaveArcadeState(details);

            // The refusal shows as SelectMostRecentProfile returning false; an exception here
            // would fail the test.
            Assert.False(new ProfileManager(Path.Combine(StartScene.UserPath, "saves") + "/").SelectMostRecentProfile());
        }

        // A node stored as a child's value, as the profile stores each mode state's value, reads back as that node.
        [Fact]
        public void ANodeStoredAsAChildValueInAProfileFileReadsBackAsThatNode()
        {
            StartScene.NewFolders();
            // Run is never called in this test, so the user folder has to be made here before
            // ProfileData writes into it.
            Directory.CreateDirectory(StartScene.UserPath);
            string file = Path.Combine(StartScene.UserPath, "1_QRCSAVESLOT_Ada.qrc");
            ProfileData data = new ProfileData(file);
            // The "Tier" child under version 2 holds a node named by a type name, with raw bytes
            // as its value.
            data.GetVersioned(2).SetChildValue<NBTNode>("Tier", NBTNode.Create<byte[]>("System.Int32", new byte[] { 2 }));
            data.Save();

            // A new ProfileData on the same file reads from disk; null is what comes back if the
            // child is missing.
            NBTNode back = new ProfileData(file).GetVersioned(2).GetChildValue<NBTNode>("Tier", null);

            Assert.Equal("System.Int32", back.Name);
            Assert.Equal(new byte[] { 2 }, back.Value);
        }

        // The arcade screen hands its state to the profile, which is then saved.
        void SaveArcadeState(Hashtable cachedDetails)
        {
            Hashtable update = new Hashtable();
            // The update carries an empty TransitionList along with the details.
            update["TransitionList"] = new List<string>();
            update["CachedDetails"] = cachedDetails;
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.ARCADE_STATE_UPDATE, new ActionEventArgs(update));
            // SAVE comes after the update so the new details are written to the profile file; one
            // frame follows.
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.SAVE, new ActionEventArgs(new Hashtable()));
            Engine.Frame();
        }

        // The slot screen's load: the profile in the slot, made if the slot is free.
        void Load(int slot, string name)
        {
            Hashtable load = new Hashtable();
            // The slot goes in as an int and the name as a string, the same keys that
            // PROFILES_PEEK returns.
            load["slotNum"] = slot;
            load["profileName"] = name;
            EventSystem.Profiles.TriggerEvent(this, ProfileEventDispatcher.EventType.LOAD, new ActionEventArgs(load));
        }
    }
}
