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
            LORVOLIASpectatorCamera spectator = Spectator(SpectatorMode.SPECTATOR_MOUNTED_LOOKAT);

            Transform second = Racer("Second");
            Hashtable data = new Hashtable();
            data.Add("Target", second.parent);
            global::Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.SET_CAMERA_TARGET, new ActionEventArgs(data));
            Engine.Frame();
            Assert.Same(second, spectator.CurrentMountPoint);
        }

        // A spectator camera in the given mode, controlled by the keys, watching a racer with one mount.
        static LORVOLIASpectatorCamera Spectator(SpectatorMode mode)
        {
            Gui.GuiWorld.Start();
            LORVOLIASpectatorCamera spectator = new GameObject("Spectator", typeof(Camera)).AddComponent<LORVOLIASpectatorCamera>();
            spectator.SpectatorMode = mode;
            spectator.allowKeyControl = true;
            spectator.spectatorTarget = Racer("First").parent;
            Engine.Frame();
            return spectator;
        }

        static void Hold(QRCustomInputs.InputKeys key, int frames)
        {
            KeyCode code = global::Game.Instance.CustomInput[key].Main;
            InputState.SetKey(code, true);
            Engine.Run(frames);
            InputState.SetKey(code, false);
        }

        // The race names a racer that carries no camera mount; the orbiting camera still goes over to it.
        [Fact]
        public void ARacerWithoutCameraMountsBecomesTheTargetTheCameraOrbits()
        {
            LORVOLIASpectatorCamera spectator = Spectator(SpectatorMode.SPECTATOR_ORBIT_LOOKAT);
            Transform bare = new GameObject("Bare").transform;
            Hashtable data = new Hashtable();
            data.Add("Target", bare);
            global::Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.SET_CAMERA_TARGET, new ActionEventArgs(data));
            Engine.Frame();
            Assert.Same(bare, spectator.transform.parent);
        }

        // Holding accelerate tilts the orbit no further than its lower limit.
        [Fact]
        public void TheOrbitTiltedByTheKeysStopsAtItsLimit()
        {
            LORVOLIASpectatorCamera spectator = Spectator(SpectatorMode.SPECTATOR_ORBIT_LOOKAT);
            Hold(QRCustomInputs.InputKeys.Accelerate, 50);
            Engine.Run(100);
            Assert.InRange(Vector3.Angle(spectator.transform.forward, Vector3.forward), -spectator.MinLimitY - 0.5f, -spectator.MinLimitY + 0.5f);
        }

        // In free-cam one frame of accelerate pushes once per physics step, and a bank levels out again when let go.
        [Fact]
        public void TheFreeCameraIsPushedOncePerPhysicsStepAndLevelsOutAfterABank()
        {
            LORVOLIASpectatorCamera spectator = Spectator(SpectatorMode.SPECTATOR_FREECAM);
            Hold(QRCustomInputs.InputKeys.Accelerate, 1);
            Engine.Frame();
            Assert.Equal(spectator.FreeCamForwardPower * spectator.rigidbody.drag * Time.fixedDeltaTime, spectator.rigidbody.velocity.magnitude, 3);

            Hold(QRCustomInputs.InputKeys.AirbreakRight, 5);
            Engine.Run(100);
            Assert.True(Quaternion.Angle(Quaternion.identity, spectator.transform.rotation) < 0.1f);
        }

        // A free camera switched off and on again keeps a rigidbody that floats and is damped.
        [Fact]
        public void TheFreeCameraEnabledAgainKeepsItsDampedRigidbody()
        {
            LORVOLIASpectatorCamera spectator = Spectator(SpectatorMode.SPECTATOR_FREECAM);
            spectator.enabled = false;
            spectator.enabled = true;
            Engine.Frame();
            Assert.False(spectator.rigidbody.useGravity);
            Assert.Equal(5f, spectator.rigidbody.drag);
        }
    }
}
