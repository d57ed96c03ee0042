/*
 * Describes one configurable game-mode setting: its value type, optional bounds, a default clamped
 * into those bounds, and display flags. Metadata comes from a static table keyed by object name.
 * Defaults must be set before any parameter is built, and a name that is not in the table makes
 * every constructor throw. The name-only constructor also reads the type, the bounds and the
 * default from the table. Each value set through a setter is checked against the value type. Being
 * a struct, a parameter is copied on assignment, so changes to a copy leave the original
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.DataMapping;

namespace QRCModuleInterface
{
	public struct GameModeParameter
	{			
		// Static:		
		private static Dictionary<string, IDataMap> defaultsDict;
		public static List<IDataMap> Defaults
		{
			get
			{
				return defaultsDict.Values.ToList<IDataMap>();
			}
			set
			{
				defaultsDict = new Dictionary<string, IDataMap>();
				foreach(IDataMap i in value)
				{
					// A later map with the same object name replaces an earlier one.
					defaultsDict[i.GetObjectName()] = i;
				}
			}
		}

		// Local:
		private string name;
		private Type vType;
		private IComparable minVal;
		private IComparable maxVal;
		private object defaultVal;
		private FormatValueLvDelegate formatter;
		public List<object> ValidSet;
		
		public Type ValueType
		{
			get { return vType; }
		}

		// Getter & setter for the formatter:
		public FormatValueLvDelegate GetFormatLV
		{
			// Falls back to DefaultParameterFormatting.FormatParam when no formatter was given.
			get { return (formatter != null) ? formatter : DefaultParameterFormatting.FormatParam; }
			set { formatter = value; }
		}

		// setup data:
		public string NameLv {get; private set;}
		public string DescriptionLv {get; private set;}
		
		// Private struct initializer. We need to setup the default values here for the other constructors!
		private GameModeParameter(string name, Type valueType, FormatValueLvDelegate formatterDelegate) : this()
		{
			// Only the metadata is read here, and the caller supplies the value type right after.
			SetupDefaultValues(name, false);			
			vType = valueType;
			formatter = formatterDelegate;
		}
		
		// Main initializer
		public GameModeParameter(string name, Type valueType, object start, FormatValueLvDelegate formatterDelegate) : this(name, valueType, formatterDelegate)
		{
			// Set values		
			DefaultValue = start;
		}
		
		public GameModeParameter(string name, Type valueType, IComparable min, IComparable max, object start, FormatValueLvDelegate formatterDelegate) : this(name, valueType, formatterDelegate)
		{			
			// Set values		
			MinimumValue = min;
			MaximumValue = max;
			// The bounds are set before the default so that it gets clamped: min 1, max 10 and
			// start 15 store 10.
			DefaultValue = start;
		}
		
		// Explicit initializer for traffic light! This will setup data silently!
		public GameModeParameter(string name, FormatValueLvDelegate formatterDelegate = null) : this()
		{
			SetupDefaultValues(name, true);
			formatter = formatterDelegate;
		}
		
		private void SetupDefaultValues(string paramName, bool withValueType)
		{
			bool suc = false;
			name = paramName;
			
			if(defaultsDict.ContainsKey(name))
			{
				IDataMap container = defaultsDict[name];
				
				this.NameLv = container.GetLV();
				this.DescriptionLv = (string)container.Data["DescriptionLV"];
				this.IsHidden = (bool)container.Data["Hidden"];
				this.IsOptional = (bool)container.Data["Optional"];
				this.IsUserDefinable = (bool)container.Data["InArcade"];
				
				suc = !withValueType;
				
				if(withValueType && container.Data.ContainsKey("Default"))
				{
					suc = true;
				
					// vType is set first in each case so the setters pass IsTypeValid, and the
					// bounds come before the default so it is clamped. Bool and string entries get
					// no bounds, and any other type ends in the exception below.
					switch(container.Data["Default"].ValueType)
					{
						case BinaryDataMap.Value.Type.Bool:
							vType = typeof(bool);
							DefaultValue = (bool)container.Data["Default"];
							HideValue = (bool)container.Data["HideValue"];
						break;
						case BinaryDataMap.Value.Type.String:
							vType = typeof(string);
							DefaultValue = (string)container.Data["Default"];
							HideValue = (string)container.Data["HideValue"];
						break;
						case BinaryDataMap.Value.Type.Int:
							vType = typeof(int);
							MinimumValue = (int)container.Data["Minimum"];
							MaximumValue = (int)container.Data["Maximum"];
							DefaultValue = (int)container.Data["Default"];
							HideValue = (int)container.Data["HideValue"];
						break;
						case BinaryDataMap.Value.Type.Float:
							vType = typeof(float);
							MinimumValue = ((float)container.Data["Minimum"]);
							MaximumValue = ((float)container.Data["Maximum"]);
							DefaultValue = ((float)container.Data["Default"]);
							HideValue = ((float)container.Data["HideValue"]);
						break;
						default: suc = false; break;
					}
				}
			}
			
			// Thrown when the name is missing, or, for the name-only constructor, when the entry
			// has no Default or an unsupported type.
			if(!suc)
				throw new ArgumentException("The name of the parameter was not found in defaults. Can't create parameter!", name);
		}

		// Getters & setters:
		public object DefaultValue
		{
			get{ return defaultVal; }
			set
			{
				// A wrong type throws inside IsTypeValid. Null passes the check, is not
				// IComparable, and is stored as is.
				if(IsTypeValid(value))
				{
					if (value is IComparable)
					{
						var ival = (IComparable)value;
						
						// An out-of-range value is replaced by the nearest bound, and a null bound
						// means there is no limit on that side.
						if(MinimumValue != null && ival.CompareTo(MinimumValue) < 0) {
							this.defaultVal = MinimumValue;
						}
						else if(MaximumValue != null && ival.CompareTo(MaximumValue) > 0) {
							this.defaultVal = MaximumValue;
						}
						else {
							this.defaultVal = value;
						}
					}
					else
						this.defaultVal = value;
				}
			}
		}

		public IComparable MinimumValue
		{
			get{ return minVal; }
			private set { if(IsTypeValid(value)) minVal = value; }
		}

		public IComparable MaximumValue
		{
			get{ return maxVal; }
			private set { if(IsTypeValid(value)) maxVal = value; }
		}
		
		public bool IsOptional
		{
			get { return isOptional || IsFixed; }
			set { isOptional = value; }
		}
		private bool isOptional;
		
		public bool IsFixed {get; private set;}
		public bool IsHidden {get; set;}
		public object HideValue{get; set;}
		public bool IsUserDefinable {get; set;}
		
		// Medium setter:
		
		// SetRange sets up a min & max and clamps the current default value to them:
		public void SetRange(IComparable min, IComparable max)
		{
			// Both bounds are checked before anything changes, so a mismatch throws and keeps the
			// old range. Reassigning the current default re-clamps it: a default of 5 with range 7
			// to 9 becomes 7.
			if(IsTypeValid(min) && IsTypeValid(max)) {
				MinimumValue = min;
				MaximumValue = max;
				DefaultValue = defaultVal;
				IsFixed = false;
			}
		}
		
		public void SetFixed(IComparable val)
		{
			// SetRange later clears IsFixed but leaves IsUserDefinable false.
			if(IsTypeValid(val)) {
				MinimumValue = val;
				MaximumValue = val;
				DefaultValue = val;
				IsFixed = true;
				IsUserDefinable = false;
			}
		}
		
		private bool IsTypeValid(object val)
		{
			if(val == null)
				return true; // You can pass null, but never type check against it.
			
			// There is no numeric conversion, so a boxed int given to a float parameter throws.
			if(ValueType.IsAssignableFrom(val.GetType()))
				return true;
			
			throw new ArgumentException("The given argument was not of the Type that this GameModeParameter contains.");
		}
	}
}
