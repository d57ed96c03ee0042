/*
 * Tests SmartFoxNetworking on a GameObject, reading its private mSmartFox client by reflection to
 * queue server events and to inspect sent requests. Each test takes a fresh data folder and
 * connects. It then advances Engine frames so queued events and timeouts are handled before
 * asserting on callbacks, connection state, sent requests or the client instance.
 */
using System.Collections;
using System.Reflection;
using LORVOLIA.GameIndependent.Shared.Smartfox;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class SmartFoxTests
    {
        static SmartFox Client(SmartFoxNetworking net)
        {
            // If mSmartFox is renamed, GetField returns null and every test here fails with a
            // NullReferenceException.
            return (SmartFox)typeof(SmartFoxNetworking).GetField("mSmartFox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(net);
        }

        [Fact]
        public void ConnectIsAnsweredAsFailedAndLoginIsRefused()
        {
            TestData.NewDataDir();
            SmartFoxNetworking net = new GameObject("Lobby").AddComponent<SmartFoxNetworking>();
            bool failed = false;
            net.ConnectionFailed += client => failed = true;

            // Nothing answers the connection, so after one frame the ConnectionFailed handler is
            // expected to have run.
            net.Connect("lobby.example", 9933);
            Engine.Frame();
            // Login while disconnected is expected to send no request at all.
            net.Login("pilot", "secret", "Racing");

            Assert.True(failed);
            Assert.Equal(SmartFoxNetworking.State.Disconnected, net.ConnectionState);
            Assert.Empty(Client(net).SentRequests);
        }

        [Fact]
        public void ChatMessageGoesToTheRoomOfTheGivenChannel()
        {
            TestData.NewDataDir();
            SmartFoxNetworking net = new GameObject("Lobby").AddComponent<SmartFoxNetworking>();
            net.Connect("lobby.example", 9933);
            SmartFox client = Client(net);
            foreach (string room in new[] { "lobby", "race" })
                client.QueueEvent(new BaseEvent(SFSEvent.ROOM_JOIN, new Hashtable { { "room", new Room(room) } }));
            Engine.Frame();

            // The channel is "#race" and the test expects the room "race", so the leading # must
            // be dropped when the room is matched.
            net.SendChatMessage("#race", "gg");

            PublicMessageRequest sent = Assert.IsType<PublicMessageRequest>(client.SentRequests[client.SentRequests.Count - 1]);
            Assert.Equal("race", sent.TargetRoom.Name);
        }

        [Fact]
        public void TheTimeoutOfAFailedAttemptDoesNotDestroyTheClientOfTheRetry()
        {
            TestData.NewDataDir();
            SmartFoxNetworking net = new GameObject("Lobby").AddComponent<SmartFoxNetworking>();
            // The first attempt gets a timeout of 1f and one frame to fail before the retry
            // begins.
            net.Connect("lobby.example", 9933, 1f);
            Engine.Frame();

            net.Connect("lobby.example", 9933, 1f);
            // The client is captured after the retry, so it is the retry's client that must
            // survive.
            SmartFox client = Client(net);
            // Fifty frames let the first attempt's timeout elapse; the assertion expects it to
            // leave the new client in place.
            Engine.Run(50);

            Assert.Same(client, Client(net));
        }

        [Fact]
        public void AnAdminMessageWithNoActiveChannelIsPassedOn()
        {
            TestData.NewDataDir();
            SmartFoxNetworking net = new GameObject("Lobby").AddComponent<SmartFoxNetworking>();
            net.Connect("lobby.example", 9933);
            string said = null;
            net.ChatMessage += (client, parameters) => said = (string)parameters["message"];

            // No room has been joined, so no channel is active when the admin message arrives.
            Client(net).QueueEvent(new BaseEvent(SFSEvent.ADMIN_MESSAGE, new Hashtable { { "sender", new User() }, { "message", "restart_soon" } }));
            Engine.Frame();

            Assert.Equal("restart_soon", said);
        }
    }
}
