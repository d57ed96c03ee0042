/*
 * Creates players typed as APlayer: a LocalPlayer from a name, or an AiPlayer from a name and an
 * AI type id.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DataMapping;

// Used for the creation of different Clients

using QRCModuleInterface;

public static class PlayerFactory
{
    public static APlayer CreateLocalPlayer(string name)
    {
        return new LocalPlayer(name);
    }

    public static APlayer CreateAiPlayer(string name, int typeId)
    {
        return new AiPlayer(name, typeId);
    }
}
