/*
 * Base for controls that each edit one game mode parameter: subclasses store the key and parameter
 * in SetParameter, expose the current value through Value, and report changes to CustomiseState.
 */
using QRCModuleInterface;
using UnityEngine;

/// <summary>
/// Base class for ArcadeCustomise UI elements.
/// </summary>
public abstract class GUI_ArcadeModifier : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel ValueLabel;

    protected GameModeParameter parameter;
    protected string key;

    public GUIArcadeModeCustomiseState CustomiseState;

    public abstract void SetParameter(string key, GameModeParameter parameter, object val);

    public GameModeParameter Parameter { get { return parameter; } }

    public string Key { get { return key; } }

    public abstract object Value { get; set; }
}
