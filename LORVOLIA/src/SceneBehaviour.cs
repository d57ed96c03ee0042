/*
 * Starts a scene's game when none is running and drives its opening camera move. StartCameraFahrt
 * reads the start and end markers for the match direction, registers handleCameraFartEnded, and
 * fires START_CAMERA_FAHRT. When CAMERA_FAHRT_ENDED arrives, the handler turns the racer GUI back
 * on, adjusts the main player's camera and marks that player ready in the local match.
 */
using System;
using System.Collections;
using QRCModuleInterface.Ai.Paths;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class SceneBehaviour : MonoBehaviour
{
    public GameObject gamePrefab;
    public GameObject racerPrefab;
    public GameObject cameraPrefab;

    private Racer racer;
    private GameObject raceCamera;

    public bool backward = false;
    public int pickupId = 120005;

    private void Start()
    {
        // only set up the game on client
        // on server the match will tick itself
        if (Game.Instance == null)
        {
            Instantiate(gamePrefab, new Vector3(), new Quaternion());

            StartCoroutine(StartScenePlaying());
        }
    }

    /// <summary>
    /// Yields for one frame and then ends.
    /// </summary>
    public IEnumerator StartScenePlaying()
    {
        yield return null;
    }


    public void StartCameraFahrt()
    {
        Vector3 start = new Vector3();
        Vector3 end = new Vector3();

        // A missing marker makes GameObject.Find return null, and the transform access then
        // throws. That exception is caught here, so the move runs between zero vectors.
        try
        {
            if (Game.Instance.LocalMatch.Direction == TrackDirection.BACKWARD)
            {
                start = GameObject.Find("CameraFartStart_Backward").transform.position;
                end = GameObject.Find("CameraFartEnd_Backward").transform.position;
            }
            else
            {
                start = GameObject.Find("CameraFartStart_Forward").transform.position;
                end = GameObject.Find("CameraFartEnd_Forward").transform.position;
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Couldn't find Camerafahrt targets! " + ex.Message);
        }


        // Unsubscribing first stops repeated calls from registering the handler more than once.
        Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, handleCameraFartEnded);
        Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, handleCameraFartEnded);

        Hashtable eventData = new Hashtable();
        eventData.Add("StartPos", start);
        eventData.Add("EndPos", end);
        eventData.Add("NumPlayers", 1);

        DebugLog.Info("Trigger hide loading screen");
        Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.START_CAMERA_FAHRT, new ActionEventArgs(eventData));
    }


    private void handleCameraFartEnded(object sender, ActionEventArgs args)
    {
        // raceCamera may be unset; it is never assigned in this class.
        if (this.raceCamera != null)
        {
            // The true argument also finds controllers on inactive objects, which are the ones
            // being switched back on.
            foreach (var c in this.raceCamera.GetComponentsInChildren<AbstractRacerGuiController>(true))
            {
                c.gameObject.SetActiveRecursively(true);            
            }
        }
        Game.Instance.MainPlayer.PlayerRacer.AdjustCamera();
        Game.Instance.LocalMatch.Ready(Game.Instance.MainPlayer);
    }
}
