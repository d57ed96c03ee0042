/*
 * Synchronises a track object's animations over the network. Start registers each AnimationSyncDef
 * by clip name and numbers those clips in order. On a client outside training, Init stops them so
 * they only run when a sync message arrives; on a server it also strips every other clip.
 * MessageReceived decodes a command byte, an action byte and a clip id byte, then plays or stops
 * the clip, offset by the time since the message was sent.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface.Ai.Paths;
using UnityEngine;

public class TrackObject : MonoBehaviour
{
    public enum Commands
    {
        ANI_SYNC = 0
    };

    // defined by loading system on game startup
    public int id = -1;
    
    public WaypointsRoot waypointsRoot;
    
    protected List<string> keepAnimationsOnServer = new List<string>();
    protected Dictionary<string, AnimationSyncDef> syncDefs = new Dictionary<string, AnimationSyncDef>();

    protected Dictionary<string, int> clipIds = new Dictionary<string, int>();
    protected List<AnimationState> aniStates = new List<AnimationState>();

    private void Start()
    {
        foreach (AnimationSyncDef def in gameObject.GetComponents<AnimationSyncDef>())
        {
            // A second definition for the same clip is logged and ignored, so each clip name gets
            // one id.
            if (syncDefs.ContainsKey(def.clipName))
            {
                DebugLog.Error("Found more than one animation sync definitions for clip " + def.clipName);
            }
            else
            {
                syncDefs.Add(def.clipName, def);
                keepAnimationsOnServer.Add(def.clipName);
            }
        }

        DebugLog.Debug("Initialize track object " + id);
        
        // sync animation
        if (animation != null)
		{
            // Clip ids are positions in keepAnimationsOnServer, and MessageReceived looks them up
            // in aniStates, which is filled in the same order. Without an animation no ids exist,
            // so every sync message is rejected as invalid.
            for (int i = 0; i < keepAnimationsOnServer.Count; i++)
            {
                clipIds.Add(keepAnimationsOnServer[i], i);
                DebugLog.Verbose("clip id: " + keepAnimationsOnServer[i] + " " + i);
                aniStates.Add(animation[keepAnimationsOnServer[i]]);
            }
        }

        if (Game.Instance.IsClient)
        {
            DebugLog.Debug("Track object " + id + " started, keep " + keepAnimationsOnServer.Count + " animations");
            if (Game.Instance.IsClient && !Game.Instance.IsTraining)
            {
                Init();
            }
        }
    }

    private void Init()
    {
        DebugLog.Debug("Track object " + id + " received init signal, keep " + keepAnimationsOnServer.Count + " animations");
        
        // Start calls Init only on clients, so this server branch runs only when the game is both
        // client and server.
        if (Game.Instance.IsServer && animation != null)
        {
            CleanClips();
        }
        
        if (!Game.Instance.IsStandalone && !Game.Instance.IsTraining && animation != null)
        {
            foreach (string clip in keepAnimationsOnServer)
            {
                DebugLog.Verbose("Stop clip " + clip);
                animation.Stop(clip);
                if (!syncDefs.ContainsKey(clip))
                {
                    DebugLog.Error("No animation sync definition found for clip " + clip);
                }
            }
        }
    }

    private void CleanClips()
    {
        if (animation == null)
            return;
        
        // The states are copied first so that clips are not removed from the animation while it is
        // being enumerated.
        List<AnimationState> olds = new List<AnimationState>();
        foreach (AnimationState state in animation)
        {
            olds.Add(state);
        }
        foreach (AnimationState state in olds)
        {
            if (!keepAnimationsOnServer.Contains(state.name))
            {
                animation.RemoveClip(state.name);
            }
        }
    }

    private void ToggleWaypoint(string ids)
    {
        const char splitDelim = ',';

        var tmp = ids.Split(splitDelim);

        // The query is deferred, so the ints are parsed only when ToggleWaypoints enumerates them.
        // The string "3,7" yields 3 and 7, and a non-numeric part throws at that point.
        var trackIDs = from id in tmp select int.Parse(id);

        if (this.waypointsRoot != null)
            this.waypointsRoot.ToggleWaypoints(trackIDs);
    }

    public void MessageReceived(double netTime, byte[] message, NetworkMessageInfo messageInfo)
    {
        int clipId;
        string clipName;
        AnimationState clip;
        float diffTime;

        // Layout: byte 0 is the command, byte 1 the action (0 play, 1 stop), and byte 2 the clip
        // id.
        switch ((Commands) message[0])
        {
            case Commands.ANI_SYNC:
                clipId = message[2];
                if (clipId < 0 || clipId >= aniStates.Count || aniStates[clipId] == null)
                {
                    DebugLog.Error("Received invalid clip id: " + clipId);
                    break; // invalid clip id received
                }
                clipName = aniStates[clipId].clip.name;
                clip = animation[clipName];
                switch (message[1])
                {
                    case 0: // play
                        // This is the time elapsed since the sender's timestamp. A clip sent at
                        // 10.0 that arrives at 10.4 with length 2 starts 0.4 s in, while a message
                        // older than the clip's length does not start the clip at all.
                        diffTime = (float) (UnityNetworkTimer.time - netTime);
                        if (diffTime < clip.length)
                        {
                            animation.Play(clipName);
                            animation[clipName].time = diffTime;
                        }
                        break; // Go
                    case 1: // stop
                        animation.Stop(clipName);
                        break;
                    default:
                        DebugLog.Error("Received invalid animation event: " + message[1]);
                        break;
                }
                break;
            default:
                DebugLog.Error("TrackObject " + id + " got a invalid message, command: " + message[0]);
                break;
        }
    }
}
