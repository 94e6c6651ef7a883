/*
 * Serializes DecoData: a list of attached ItemData plus the placement block of position, rotation,
 * quality, byteData, shopID and soName that several other types in this folder also carry. Writing
 * emits the seven keys in a fixed order. Reading loops over whatever keys the reader reports and
 * assigns by name, so the stored order need not match. The one-argument ReadObject constructs a
 * new DecoData and fills it through the two-argument overload.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections.Generic;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "attachedItems", "position", "rotation", "quality", "byteData", "shopID", "soName"})]
	public class ES3UserType_DecoData : ES3ObjectType
	{
		public static ES3Type Instance;

		// Constructing this serializer is what sets Instance. Priority is set to 1, as in every
		// serializer in this folder.
		public ES3UserType_DecoData() : base(typeof(DecoData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (DecoData)obj;
            
			writer.WriteProperty("attachedItems", instance.attachedItems);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (DecoData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					// Read without an explicit ES3Type because it is a generic list. Its elements
					// are ItemData, which carry their own attachedItems, so the saved data can
					// nest.
					case "attachedItems":
						instance.attachedItems = reader.Read<System.Collections.Generic.List<almost.ItemData>>();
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
            var instance = new DecoData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	/// <summary>
	/// Serializes DecoData[] using the element serializer captured at construction.
	/// </summary>
	public class ES3UserType_DecoDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_DecoDataArray() : base(typeof(DecoData[]), ES3UserType_DecoData.Instance)
		{
			Instance = this;
		}
	}
}
