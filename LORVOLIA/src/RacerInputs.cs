/*
 * Bridges an input adapter to a control adapter. Update forwards one-off actions each frame, and
 * FixedUpdate sends the four axes at most once per send interval, measured in network time. Both
 * adapters start as dummies, and the setters substitute dummies for null. Start, which also runs
 * on every enable, fixes the rate at 50 per second and, except on a server or client, installs
 * default input (keeping an autopilot) and direct control. OnDisable resets the control adapter.
 */
using System.Security.Policy;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using UnityEngine;

public class RacerInputs : MonoBehaviour
{
    /// controls speed of repetition. The smaller the faster
    /// a good value are .05 or .1 seconds
    /// lower laten times can lead to vibrating turning cars
    /// smaller latency times also means larger network traffic
    [HideInInspector]
    public double sendIntervall = 0.02; // 20 ms
    public float DoupleTapDelay = 0.2f;
    public float sendRate = 50;
    public const bool IS_DASHING_ENABLED = false;

    private QRCModuleInterface.IRacerInputAdapter inputAdapter = new DummyInputAdapter();

    public QRCModuleInterface.IRacerInputAdapter InputAdapter
    {
        get { return inputAdapter; }
        set
        {
            if (value == null)
            {
                inputAdapter = new DummyInputAdapter();
            }
            else
            {
                inputAdapter = value;
            }
        }
    }

    private IRacerControlAdapter controlAdapter = new DummyControlAdapter();

    public IRacerControlAdapter ControlAdapter
    {
        get { return controlAdapter; }
        set
        {
            if (value == null)
            {
                controlAdapter = new DummyControlAdapter();
            }
            else
            {
                controlAdapter = value;
            }
        }
    }

    private double elapsed = 0;
    private double lastSend = 0;

    private void Start()
    {
        sendRate = 50;
        // These overwrite the inspector values: 1/50 gives an interval of 0.02 s.
        sendIntervall = 1d/sendRate;
        if (Network.isServer)
            return;

        if (Game.Instance.IsClient)
            return;

        // An autopilot input adapter is kept. Any other adapter is replaced by the default one.
        if (!(inputAdapter is AAutopilot))
        {            
            inputAdapter = new DefaultInputAdapter(gameObject);
        }

        controlAdapter = new DirectControlAdapter(gameObject);
    }

    private void Update()
    {

        if (inputAdapter != null)
        {
            if (inputAdapter.GetFireWeapon())
            {
                controlAdapter.FireWeapons();
            }
            controlAdapter.SetAutoFire(inputAdapter.GetContinueFireWeapon());
            controlAdapter.SetBoost(inputAdapter.GetBoost());

            if (inputAdapter.GetUsePickup())
            {
                controlAdapter.UsePickup();
            }

            // −1 means no pickup was chosen. Any index 0 or above is passed on.
            int activate = inputAdapter.GetActivePickup();
            if (activate > -1)
            {
                controlAdapter.ActivatePickup(activate);
            }

            if(inputAdapter.GetNextPickup())
            {
                controlAdapter.NextPickup();
            }

            if(inputAdapter.GetDropPickup())
            {
                controlAdapter.DropPickup();
            }
        }


    }

    private void FixedUpdate()
    {
        double t = UnityNetworkTimer.time;

        // For example, with a 0.02 s interval, a step 0.01 s after the last send is skipped and
        // the axes are sent on a later step.
        if (t - lastSend < sendIntervall)
        {
            return;
        }
        // Axis order is vertical, horizontal, airbrake left, airbrake right.
        controlAdapter.SetAxes(new[] {
            inputAdapter.GetVertical(), 
            inputAdapter.GetHorizontal(),
            inputAdapter.GetAirbrakeLeft(), 
            inputAdapter.GetAirbrakeRight()
        });
        lastSend = t;
    }

    private void OnEnable()
    {
        Start();
    }

    private void OnDisable()
    {
        if(controlAdapter != null)
        {
            controlAdapter.Reset();
        }
    }

    public void ForTraining()
    {
        // These are installed regardless of network role, and an autopilot is replaced too. The
        // setters are used, though neither value can be null.
        InputAdapter = new DefaultInputAdapter(gameObject);
        ControlAdapter = new DirectControlAdapter(gameObject);

    }
}
