/*
 * Serializes SupplementData for ES3 as six named properties: a float timer, a Quaternion rotation,
 * a float quality, a raw byte array and two strings. WriteObject and ReadObject have to use
 * identical key strings, because reading matches purely on the stored name. Loading always goes
 * through the parameterless ReadObject, which constructs an empty SupplementData and fills it in
 * place.
 */
using UnityEngine;
using almost;
using UnityEngine.Scripting;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"timeRemaining", "rotation", "quality", "byteData", "shopID", "soName"})]
	public class ES3Type_SupplementData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3Type_SupplementData() : base(typeof(SupplementData)){ Instance = this; }

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (SupplementData)obj;
			
			writer.WriteProperty("timeRemaining", instance.timeRemaining, ES3Type_float.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			// The bytes are stored as one opaque value through the byte-array type, and their
			// contents are not interpreted here.
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (SupplementData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "timeRemaining":
						instance.timeRemaining = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "rotation":
						instance.rotation = reader.Read<UnityEngine.Quaternion>(ES3Type_Quaternion.Instance);
						break;
					case "quality":
						instance.quality = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "byteData":
						instance.byteData = reader.Read<System.Byte[]>(ES3Type_byteArray.Instance);
						break;
					case "shopID":
						instance.shopID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "soName":
						instance.soName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					default:
						// Unknown keys are skipped rather than failing, so the remaining
						// properties still load.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// Fields whose keys are absent from the stored data keep whatever value the
			// SupplementData constructor leaves them with.
			var instance = new SupplementData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3Type_SupplementDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Captures the element serializer's static Instance at construction time.
		/// </summary>
		public ES3Type_SupplementDataArray() : base(typeof(SupplementData[]), ES3Type_SupplementData.Instance)
		{
			Instance = this;
		}
	}
}
