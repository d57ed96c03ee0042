/*
 * Declares the parameters a race mode accepts, adding them to the base set under the same keys
 * ARace's constructor reads. Indexer assignment replaces any base entry with the same key.
 * Direction is an enum parameter, AILevel uses datamap formatting, and both respawn limits use
 * integer formatting with an infinite option.
 */
using System.Collections;
using System.Collections.Generic;

namespace QRCModuleInterface
{
    public abstract class ARaceMeta : AGameModeMeta
    {
        protected override IDictionary<string, GameModeParameter> GetParameterInfo()
        {
            IDictionary<string, GameModeParameter> parameters = base.GetParameterInfo();

            // TrackDirection.FORWARD and TrackDirection.BACKWARD are passed as the enum's values,
            // and FormatParamEnum formats it.
            GameModeParameter direction = new GameModeParameter("Direction", typeof(TrackDirection),
                TrackDirection.FORWARD, TrackDirection.BACKWARD, TrackDirection.FORWARD,
                DefaultParameterFormatting.FormatParamEnum);
            parameters["Direction"] = direction;

            GameModeParameter laps = new GameModeParameter("Laps");
            parameters["Laps"] = laps;

            GameModeParameter padConfig = new GameModeParameter("PadConfig");
            parameters["PadConfig"] = padConfig;

            GameModeParameter tier = new GameModeParameter("Tier");
            parameters["Tier"] = tier;

            GameModeParameter numAi = new GameModeParameter("NumAI");
            parameters["NumAI"] = numAi;

            GameModeParameter aiLevel = new GameModeParameter("AILevel",
                DefaultParameterFormatting.FormatParamDatamap);
            parameters["AILevel"] = aiLevel;

            // The same formatter serves both respawn limits, matching ARace, which treats both as
            // optional with -1 meaning unset.
            GameModeParameter playerRespawnLimit = new GameModeParameter("RespawnLimit",
                DefaultParameterFormatting.FormatParamIntWithInfinite);
            parameters["RespawnLimit"] = playerRespawnLimit;

            GameModeParameter npcRespawnLimit = new GameModeParameter("NpcRespawnLimit",
                DefaultParameterFormatting.FormatParamIntWithInfinite);
            parameters["NpcRespawnLimit"] = npcRespawnLimit;

            GameModeParameter alliedNpcs = new GameModeParameter("AlliedNpcs");
            parameters["AlliedNpcs"] = alliedNpcs;

            GameModeParameter hideRanking = new GameModeParameter("HideRanking");
            parameters["HideRanking"] = hideRanking;

            return parameters;
        }
    }
}
