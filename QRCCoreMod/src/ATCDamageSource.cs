/*
 * Describes a damage source with the fixed name "atckickout" and template ID -1. Only this class
 * can set the racer it exposes.
 */
using QRCModuleInterface;
using QRCModuleInterface.Racer;

/// <summary>
/// gamemode's damagesource
/// </summary>
public class ATCDamageSource : IDamageSource
{
    private IRacerBase _racer;
    public IRacerBase Racer
    {
        get { return _racer; }
        private set { _racer = value; }
    }

    public string Name
    {
        get { return "atckickout"; }
    }
    public int TemplateID
    {
        get { return -1; }
    }

}
