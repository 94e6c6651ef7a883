/*
 * Turns a MissionData into three named properties and back: two flags and a byte array. The read
 * loop assigns by key and skips unknown keys. The parameterless ReadObject makes a new MissionData
 * for that loop to fill.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "isComplete", "isActive", "payload"})]
	public class ES3UserType_MissionData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_MissionData() : base(typeof(MissionData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (MissionData)obj;
            
			writer.WriteProperty("isComplete", instance.isComplete, ES3Type_bool.Instance);
			writer.WriteProperty("isActive", instance.isActive, ES3Type_bool.Instance);
			// payload is stored as an opaque byte array through the byte-array serializer. This
			// type does not inspect its contents.
			writer.WriteProperty("payload", instance.payload, ES3Type_byteArray.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (MissionData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "isComplete":
						instance.isComplete = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "isActive":
						instance.isActive = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "payload":
						instance.payload = reader.Read<System.Byte[]>(ES3Type_byteArray.Instance);
						break;
					default:
						reader.Skip();
						break;
                }
            }
        }

		// Fields absent from the data keep whatever a new MissionData starts with. For example,
		// data holding only isComplete leaves isActive and payload at those starting values.
		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new MissionData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	/// <summary>
	/// Serializes MissionData[] using the element serializer read from
	/// ES3UserType_MissionData.Instance when this constructor runs.
	/// </summary>
	public class ES3UserType_MissionDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_MissionDataArray() : base(typeof(MissionData[]), ES3UserType_MissionData.Instance)
		{
			Instance = this;
		}
	}
}
