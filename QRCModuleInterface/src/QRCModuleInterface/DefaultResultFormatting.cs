/*
 * Static formatters that turn a result's raw values into two parallel arrays: the return value
 * holds header keys such as "LV_KILLS", and the out parameter holds the matching value strings.
 * Several formatters reuse FormatFinishTimeResult for a time column and pair its header and value
 * with a second column. A negative float time gives an empty value under "LV_DIDNOTFINISH".
 * Otherwise both the header and the value come from
 * DefaultParameterFormatting.FormatParamTimeFull.
 */
namespace QRCModuleInterface
{
	public static class DefaultResultFormatting
	{
		/// <summary>
		/// Headers and values are the same array, holding one ToString result per value.
		/// </summary>
		public static string[] FormatRawDataResult(object[] vals, out string[] valStrings)
		{
			
			string[] strs= new string[vals.Length];
			
			for(int i=0; i<vals.Length; i++)
				strs[i] = vals[i].ToString();
			
			valStrings = strs;
			
			return strs;
		}
		
		
		public static string[] FormatEmptyResult(object[] vals, out string[] valStrings)
		{
			string[] strs= new string[]{""};
			
			valStrings = strs;
			
			strs = new string[]{""};
			
			return strs;
		}
		
		public static string[] FormatDeathTimeResult(object[] vals, out string[] valStrings)
		{
			// The header stays "LV_STILLALIVE" only for a negative float such as -1f; any other
			// value gets "LV_DEATH_TIME" and a formatted time.
			string headerString = "LV_STILLALIVE";
			
			object objVal    = vals.Length > 0? vals[0] : -1;
			string timeString;
			
			string[]strings;
			
			if(objVal is float && (float)objVal < 0)
			{
				string[] s= new string[]{""};
				valStrings = s;
			}
			else
			{
				headerString = "LV_DEATH_TIME";
				DefaultParameterFormatting.FormatParamTimeFull(objVal, out timeString);
											   					
				strings = new string[]{timeString};
				valStrings = strings;
			}
				
			strings = new string[]{headerString};
			return strings;
		}
		
		
		public static string[] FormatFinishTimeResult(object[] vals, out string[] valStrings)
		{
			string headerString = "LV_DIDNOTFINISH";
			
			object objVal    = vals.Length > 0? vals[0] : -1;
			string timeString;
			
			string[]strings;
			
			if(objVal is float && (float)objVal < 0)
			{
				strings= new string[]{""};
				valStrings = strings;
			}
			else
			{
				// Here the header is whatever FormatParamTimeFull returns, not a fixed key.
				headerString = DefaultParameterFormatting.FormatParamTimeFull(objVal, out timeString);
											   					
				strings = new string[]{timeString};
				valStrings = strings;
			}
				
			strings = new string[]{headerString};
			return strings;	
		}
		
		public static string[] FormatKillsTimeResult(object[] vals, out string[] valStrings)
		{
			// Missing entries fall back to "-"; for example, {3, 12.5f} gives values {"3",
			// formatted time} under {"LV_KILLS", the time header}.
			object objVal	= vals.Length > 0? vals[0]: "-";
			string killStr	= objVal.ToString();
			
			object timeVal	= vals.Length > 1? vals[1] : null;
			
			
			string[] strings;
			string[] subStrings;
			strings		= FormatFinishTimeResult(new object[]{timeVal}, out subStrings);
			valStrings	= new string[]{killStr, subStrings[0]};
			
			
			strings	= new string[]{"LV_KILLS", strings[0]};			
			
			return  strings;			
		}
		
		
		public static string[] FormatTimeBoostsResult(object[] vals, out string[] valStrings)
		{
			object timeVal	= vals.Length > 0? vals[0] : null;
			
			string[] subStrings;
			string[] strings	= FormatFinishTimeResult(new object[]{timeVal}, out subStrings);
			
			
			// Same layout as the kills formatter with the columns swapped: time first, boost count
			// second.
			object objVal	= vals.Length > 1? vals[1] : "-";
			string boostStr	= objVal.ToString();
			
			valStrings		= new string[]{subStrings[0], boostStr};
			
			strings			= new string[]{strings[0], "LV_MAX_BOOST"};
			
			return  strings;					

		}
		
		

		public static string[] FormatKillsDeathsResult(object[] vals, out string[] valStrings)
		{
			object objVal	= vals.Length > 0? vals[0]: "-";
			string killStr	= objVal.ToString();
			
			object subVal	= vals.Length > 1? vals[1] : "-";
			string deathStr	= subVal.ToString();
			
			valStrings	= new string[]{killStr, deathStr};
			return new string[] {"LV_KILLS", "LV_DEATHS"};
		}
		
		
		public static string[] FormatHTTResults(object[] vals, out string[] valStrings)
		{
			object timeVal	= vals.Length > 0? vals[0] : null;
			
			string[] subStrings;
			
			string[] strings	= FormatFinishTimeResult(new object[]{timeVal}, out subStrings);
			
			
			// Entries 1 and 2 are joined with a slash, so 4 and 6 give "4/6", shown under
			// "LV_TARGETS".
			string targetsStr = vals[1].ToString() + "/" + vals[2].ToString();
			
			valStrings		= new string[]{subStrings[0], targetsStr};
			
			strings			= new string[]{strings[0], "LV_TARGETS"};
			
			return  strings;	
		}
		
		
		public static string[] FormatCourierResults(object[] vals, out string[] valStrings)
		{
			// The courier and laps formatters show a single count, or "-" when no value is given.
			string targetsStr = (vals.Length > 0? vals[0].ToString() : "-");
			
			valStrings 	= new string[]{targetsStr};
			
			return new string[]{ "LV_BOXES" };
		}
		
		
		public static string[] FormatLapsResults(object[] vals, out string[] valStrings)
		{
			string targetsStr = (vals.Length > 0? vals[0].ToString() : "-");
			
			valStrings 	= new string[]{targetsStr};
			
			return new string[]{ "LV_LAPS" };
		}
	}
}
