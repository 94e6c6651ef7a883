/*
 * Serializes PotData: a nested WeedData, a list of SupplementData, an int spot and the usual
 * placement fields. weed is written and read through ES3UserType_WeedData.Instance, so that value
 * must be set before a PotData is processed. supplements relies on the library to pick a list
 * serializer. Reading is keyed by name, skips unknown keys and leaves missing fields at their
 * defaults, and the parameterless ReadObject supplies the new PotData. SetupData in turn stores a
 * list of PotData.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections.Generic;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "weed", "supplements", "spot", "position", "rotation", "quality", "byteData", "shopID", "soName"})]
	public class ES3UserType_PotData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_PotData() : base(typeof(PotData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (PotData)obj;
            
			// Uses an explicit serializer instance for the nested WeedData. The same instance is
			// used on read, so both sides share one layout.
			writer.WriteProperty("weed", instance.weed, ES3UserType_WeedData.Instance);
			writer.WriteProperty("supplements", instance.supplements);
			writer.WriteProperty("spot", instance.spot, ES3Type_int.Instance);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (PotData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "weed":
						instance.weed = reader.Read<almost.WeedData>(ES3UserType_WeedData.Instance);
						break;
					case "supplements":
						// Read without an explicit ES3Type, mirroring WriteObject, which also
						// passes none for this list.
						instance.supplements = reader.Read<System.Collections.Generic.List<almost.SupplementData>>();
						break;
					case "spot":
						instance.spot = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "position":
						instance.position = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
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
						reader.Skip();
						break;
                }
            }
        }

		// Creating the instance before filling it keeps both ReadObject overloads on one code
		// path: this one for new objects, the other for filling an existing one.
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new PotData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	public class ES3UserType_PotDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_PotDataArray() : base(typeof(PotData[]), ES3UserType_PotData.Instance)
		{
			Instance = this;
		}
	}
}
