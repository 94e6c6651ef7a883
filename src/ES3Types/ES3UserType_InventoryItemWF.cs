/*
 * Saves and loads an InventoryItemWF from the almost.WF namespace as just two properties, id and
 * quantity. Writing emits both, using the string and int serializers. Reading assigns each by name
 * and skips anything else. The parameterless ReadObject creates a new item before delegating to
 * the overload that fills it.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using almost.WF;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "id", "quantity"})]
	public class ES3UserType_InventoryItemWF : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_InventoryItemWF() : base(typeof(InventoryItemWF))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (InventoryItemWF)obj;
            
			writer.WriteProperty("id", instance.id, ES3Type_string.Instance);
			writer.WriteProperty("quantity", instance.quantity, ES3Type_int.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (InventoryItemWF)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "id":
						instance.id = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "quantity":
						instance.quantity = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					default:
						reader.Skip();
						break;
                }
            }
        }

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new InventoryItemWF();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	/// <summary>
	/// Array form of the serializer above. It takes ES3UserType_InventoryItemWF.Instance at
	/// construction, so the element type must already exist, or null is passed.
	/// </summary>
	public class ES3UserType_InventoryItemWFArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_InventoryItemWFArray() : base(typeof(InventoryItemWF[]), ES3UserType_InventoryItemWF.Instance)
		{
			Instance = this;
		}
	}
}
