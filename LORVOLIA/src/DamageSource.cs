using System;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

/// <summary>
/// A damage source is either a racer together with an item template, or a named source.
/// </summary>
public class DamageSource : IDamageSource
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DamageSource"/> class.
    /// </summary>
    /// <param name="racer">The racer.</param>
    /// <param name="templateID">The template ID.</param>
    public DamageSource(IRacerBase racer, int templateID)
    {
        Racer = racer;
        TemplateID = templateID;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DamageSource"/> class.
    /// </summary>
    /// <param name="name">The name.</param>
    public DamageSource(string name)
    {
        Name = name;
        // -1 marks a named source, and ToString relies on it to skip the item form.
        TemplateID = -1;
    }

    /// <summary>
    /// Gets the racer.
    /// </summary>
    /// <value>The racer.</value>
    public IRacerBase Racer
    {
        get; private set;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
        get; private set;
    }

    /// <summary>
    /// Gets the template ID.
    /// </summary>
    /// <value>The template ID.</value>
    public int TemplateID
    {
        get; private set;
    }
    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
    public override string ToString()
    {
        // The item form wins over the name, so template 12 gives "item_12".
        if (TemplateID != -1)
        {
            return "item_" + TemplateID;
        }
        if (Name != string.Empty)
        {
            return Name;
        }
        return "unknown";
    }
}
