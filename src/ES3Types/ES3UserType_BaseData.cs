/*
 * Serializes BaseData as two string properties, shopID and soName, and reads them back by key,
 * skipping any other stored names. The constructor also sets priority to 1, which the ES3Type_
 * classes in this document leave at its default.
 */
using UnityEngine;
using almost;
using UnityEngine.Scripting;

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3Properties(new string[]{"shopID", "soName"})]
	public class ES3UserType_BaseData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_BaseData() : base(typeof(BaseData)){Instance = this; priority = 1;}

		
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (BaseData)obj;
			
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

		// Fills an existing BaseData, so a key missing from the stored data leaves that field
		// unchanged.
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (BaseData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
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
			// Builds the object before any data is read, then lets the overload above assign
			// whatever keys are present.
			var instance = new BaseData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}


	public class ES3UserType_BaseDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_BaseDataArray() : base(typeof(BaseData[]), ES3UserType_BaseData.Instance)
		{
			Instance = this;
		}
	}
}
