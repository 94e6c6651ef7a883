/*
 * Serializes BoostData for ES3 under four keys: valueType, boostAmount, timeReamining and
 * displayNameOnly. valueType goes through WritePropertyByRef, while the other three are written
 * with explicit int and bool types. Reading walks the stored keys, and the parameterless overload
 * supplies a fresh BoostData. This class also sets priority to 1 in its constructor.
 */
using UnityEngine;
using almost;
using UnityEngine.Scripting;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"valueType", "boostAmount", "timeReamining", "displayNameOnly"})]
	public class ES3UserType_BoostData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_BoostData() : base(typeof(BoostData)){Instance = this; priority = 1;}

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (BoostData)obj;
			
			// Written by reference rather than field by field; the matching read passes no ES3Type
			// and lets the reader resolve almost.Value.
			writer.WritePropertyByRef("valueType", instance.valueType);
			writer.WriteProperty("boostAmount", instance.boostAmount, ES3Type_int.Instance);
			// The key string is spelled exactly like the field, timeReamining, and must match the
			// read case below.
			writer.WriteProperty("timeReamining", instance.timeReamining, ES3Type_int.Instance);
			writer.WriteProperty("displayNameOnly", instance.displayNameOnly, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (BoostData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "valueType":
						instance.valueType = reader.Read<almost.Value>();
						break;
					case "boostAmount":
						instance.boostAmount = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "timeReamining":
						instance.timeReamining = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "displayNameOnly":
						instance.displayNameOnly = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						// An unrecognised key is skipped so the loop can continue.
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new BoostData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_BoostDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_BoostDataArray() : base(typeof(BoostData[]), ES3UserType_BoostData.Instance)
		{
			Instance = this;
		}
	}
}
