using System;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Racing
{
    public class SpectatorCameraTests : IDisposable
    {
        public void Dispose()
        {
            Gui.GuiWorld.Stop();
        }

        // A racer with one camera mount, which the spectator camera finds by its tag under the watched racer.
        static Transform Racer(string name)
        {
            Transform mount = new GameObject(name + "Mount").transform;
            mount.gameObject.tag = "CameraMount";
            mount.parent = new GameObject(name).transform;
            return mount;
        }

        // The race names the user's racer as the camera target; the spectator camera goes on watching it.
        [Fact]
        public void TheSpectatorCameraKeepsWatchingTheTargetTheRaceSets()
        {
            Gui.GuiWorld.Start();
            GameObject view = new GameObject("Spectator", typeof(Camera));
            LORVOLIASpectatorCamera spectator = view.AddComponent<LORVOLIASpectatorCamera>();
            spectator.SpectatorMode = SpectatorMode.SPECTATOR_MOUNTED_LOOKAT;
            spectator.spectatorTarget = Racer("First").parent;
            Engine.Frame();

            Transform second = Racer("Second");
            Hashtable data = new Hashtable();
            data.Add("Target", second.parent);
            global::Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.SET_CAMERA_TARGET, new ActionEventArgs(data));
            Engine.Frame();
            Assert.Same(second, spectator.CurrentMountPoint);
        }
    }
}
