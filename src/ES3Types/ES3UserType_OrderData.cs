/*
 * Persists an OrderData: a list of InventoryItem as inventory, two string IDs and two float times.
 * The list is left to the library's type lookup, while each scalar is written and read with a
 * fixed serializer. Reading walks the saved keys, assigning the known ones and skipping the rest.
 * The one-argument ReadObject constructs the target first.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;
using System.Collections.Generic;
using almost;

namespace ES3Types
{
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3Properties(new string[] { "inventory", "destinationID", "orderTime", "elapsedTime", "shippingID"})]
	public class ES3UserType_OrderData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_OrderData() : base(typeof(OrderData))
		{ 
            Instance = this;
			priority = 1;
		}

        
        protected override void WriteObject(object obj, ES3Writer writer)
        {
            var instance = (OrderData)obj;
            
			// inventory has no explicit ES3Type, so the List<InventoryItem> type is resolved by
			// the library. DisplayData, by contrast, passes the InventoryItem serializer directly
			// for its single item.
			writer.WriteProperty("inventory", instance.inventory);
			writer.WriteProperty("destinationID", instance.destinationID, ES3Type_string.Instance);
			writer.WriteProperty("orderTime", instance.orderTime, ES3Type_float.Instance);
			writer.WriteProperty("elapsedTime", instance.elapsedTime, ES3Type_float.Instance);
			writer.WriteProperty("shippingID", instance.shippingID, ES3Type_string.Instance);
		}

        protected override void ReadObject<T>(ES3Reader reader, object obj)
        {
            var instance = (OrderData)obj;
            foreach(string propertyName in reader.Properties)
            {
                switch(propertyName)
                {
					
					case "inventory":
						instance.inventory = reader.Read<System.Collections.Generic.List<almost.InventoryItem>>();
						break;
					case "destinationID":
						instance.destinationID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "orderTime":
						// orderTime and elapsedTime are read as float to match how WriteObject
						// stored them. Changing the type on one side alone breaks that pairing.
						instance.orderTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "elapsedTime":
						instance.elapsedTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "shippingID":
						instance.shippingID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					default:
						reader.Skip();
						break;
                }
            }
        }

		protected override object ReadObject<T>(ES3Reader reader)
        {
            var instance = new OrderData();
            ReadObject<T>(reader, instance);
            return instance;
        }
	}


	/// <summary>
	/// Array form of OrderData, built on ES3UserType_OrderData.Instance.
	/// </summary>
	public class ES3UserType_OrderDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_OrderDataArray() : base(typeof(OrderData[]), ES3UserType_OrderData.Instance)
		{
			Instance = this;
		}
	}
}
