/*
 * Converts ComponentData to and from named save properties. WriteObject emits seven keys, each
 * with an explicit ES3Type that fits the field's type. The two-argument ReadObject walks the
 * property names the reader yields and assigns the fields whose names match. The one-argument
 * ReadObject builds a fresh ComponentData and fills it through that same loop. The companion array
 * type reuses the element serializer through the static Instance, which only holds a value once
 * the element constructor has run.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "componentValue", "position", "rotation", "quality", "byteData", "shopID", "soName"})]
	public class ES3UserType_ComponentData : ES3ObjectType
	{
		// Holds the most recently constructed serializer. It stays null until the constructor
		// runs, and other types read it when they pass an explicit serializer.
		public static ES3Type Instance;

		public ES3UserType_ComponentData() : base(typeof(ComponentData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (ComponentData)obj;
            
			writer.WriteProperty("componentValue", instance.componentValue, ES3Type_float.Instance);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (ComponentData)obj;
            // Properties are matched by name, so their order in the saved data does not matter. A
            // field whose name never appears keeps the value the instance already had.
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "componentValue":
						instance.componentValue = reader.Read<System.Single>(ES3Type_float.Instance);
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

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new ComponentData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	public class ES3UserType_ComponentDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Passes the element serializer as it stands when this runs. If ES3UserType_ComponentData
		/// has not been constructed yet, that value is null.
		/// </summary>
		public ES3UserType_ComponentDataArray() : base(typeof(ComponentData[]), ES3UserType_ComponentData.Instance)
		{
			Instance = this;
		}
	}
}
