/*
 * Custom Easy Save 3 serializers for ten data classes in the almost namespace, each paired with an
 * array serializer for arrays of that class. Each object serializer writes a fixed set of named
 * properties in WriteObject. On load it walks whatever property names the save holds, assigning
 * the ones it knows and skipping the rest, so a save with missing or extra properties still loads.
 * ReadObject<T>(reader) builds a fresh object with the parameterless constructor and hands it to
 * ReadObject<T>(reader, obj), which does the filling. Each constructor stores itself in a static
 * Instance field, which the matching array serializer reads when it is built, so the element
 * serializer must be constructed first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ES3Types
{
	/// <summary>
	/// PreserveAttribute keeps Unity's code stripping from removing this type.
	/// ES3PropertiesAttribute lists the property names handled here, and they match the string keys
	/// used in WriteObject and ReadObject exactly.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("shopID", "lastPurchaseTime", "purchaseStreak", "promo")]
	public class ES3UserType_ShopInfo : ES3ObjectType
	{
		/// <summary>
		/// Shared handle to this serializer, assigned by the constructor; it stays null until one
		/// has been constructed, and a later construction replaces it.
		/// </summary>
		public static ES3Type Instance;

		/// <summary>
		/// Passes the serialized type to the base class, publishes this object through Instance
		/// before any array serializer reads it, and sets the base priority field to 1.
		/// </summary>
		public ES3UserType_ShopInfo() : base(typeof(almost.ShopInfo)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// The cast throws InvalidCastException if obj is not a ShopInfo. The property keys are
		/// what the save file stores, so renaming one makes values in existing saves fall into the
		/// skip branch on load, and the field keeps its constructor value.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.ShopInfo)obj;
			
			// Each primitive is written with an explicit ES3Type, so the writer is handed its
			// serializer rather than choosing one by type.
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("lastPurchaseTime", instance.lastPurchaseTime, ES3Type_float.Instance);
			writer.WriteProperty("purchaseStreak", instance.purchaseStreak, ES3Type_int.Instance);
			writer.WriteProperty("promo", instance.promo, ES3Type_int.Instance);
		}

		/// <summary>
		/// Fills an existing object, so the result does not depend on the order in which properties
		/// appear. If a name occurs twice, the later value overwrites the earlier one.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.ShopInfo)obj;
			// Every branch consumes the property's value, either by Read or by Skip, before the
			// loop moves to the next name.
			foreach(string propertyName in reader.Properties)
			{
				// The string switch is ordinal and case-sensitive, so a key stored as "ShopID"
				// would reach the default branch rather than the shopID case.
				switch(propertyName)
				{
					
					case "shopID":
						instance.shopID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "lastPurchaseTime":
						instance.lastPurchaseTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "purchaseStreak":
						instance.purchaseStreak = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "promo":
						instance.promo = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					// Consumes and discards the value of any property this class does not declare,
					// such as one removed from the class after a save was written.
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		/// <summary>
		/// Creates the object with its parameterless constructor, so any field absent from the save
		/// keeps its initializer or default value (0, false or null), then delegates the filling.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.ShopInfo();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Serializes almost.ShopInfo[] by passing each element to the serializer in
	/// ES3UserType_ShopInfo.Instance. That static is read once, when this constructor runs, so a
	/// null is captured if the element serializer has not been built yet.
	/// </summary>
	public class ES3UserType_ShopInfoArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Publishes this array serializer after the base constructor has stored the element
		/// serializer.
		/// </summary>
		public ES3UserType_ShopInfoArray() : base(typeof(almost.ShopInfo[]), ES3UserType_ShopInfo.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// Both properties of ShopLightData are nested enum types: Status is declared in ShopLightData
	/// and Type in IShopLight.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("status", "type")]
	public class ES3UserType_ShopLightData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_ShopLightData() : base(typeof(almost.ShopLightData)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// Neither property is given an ES3Type, so the writer picks a serializer from each value's
		/// type.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.ShopLightData)obj;
			
			writer.WriteProperty("status", instance.status);
			writer.WriteProperty("type", instance.type);
		}

		/// <summary>
		/// With no ES3Type supplied, the enum type in each Read call's generic argument decides how
		/// the stored value is read back.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.ShopLightData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "status":
						instance.status = reader.Read<almost.ShopLightData.Status>();
						break;
					case "type":
						instance.type = reader.Read<almost.IShopLight.Type>();
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.ShopLightData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of ShopLightData, built on ES3UserType_ShopLightData.Instance as it stands when
	/// this constructor runs.
	/// </summary>
	public class ES3UserType_ShopLightDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_ShopLightDataArray() : base(typeof(almost.ShopLightData[]), ES3UserType_ShopLightData.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// Eight properties of SpotData, including a nested list of ItemData. The position, rotation,
	/// quality, byteData, shopID and soName keys recur with the same types in the supplement, trash
	/// and weed serializers.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("spot", "position", "rotation", "quality", "byteData", "attachedItems", "shopID", "soName")]
	public class ES3UserType_SpotData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_SpotData() : base(typeof(almost.SpotData)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// Vector3 and Quaternion go through their ES3Type serializers, and byteData goes through
		/// the byte-array serializer, whatever the array's length.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.SpotData)obj;
			
			writer.WriteProperty("spot", instance.spot, ES3Type_int.Instance);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			// attachedItems is written without an explicit ES3Type, so each element is serialized
			// according to its runtime type.
			writer.WriteProperty("attachedItems", instance.attachedItems);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

		/// <summary>
		/// Any key from the attribute list that is absent from the save leaves the matching field
		/// as the parameterless constructor set it.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.SpotData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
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
					case "attachedItems":
						// The generic argument List<almost.ItemData> tells the reader what
						// collection to build, since no ES3Type is given. The stored list replaces
						// whatever list the field held before.
						instance.attachedItems = reader.Read<System.Collections.Generic.List<almost.ItemData>>();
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
		
		/// <summary>
		/// Builds a new SpotData, then fills it through the two-argument overload.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.SpotData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of SpotData, taking its element serializer from ES3UserType_SpotData.Instance at
	/// construction time.
	/// </summary>
	public class ES3UserType_SpotDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_SpotDataArray() : base(typeof(almost.SpotData[]), ES3UserType_SpotData.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// StaffData has five properties: a position, a boolean, two strings and a byte-array payload,
	/// each written with an explicit ES3Type.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("position", "useShopInv", "id", "npcName", "payload")]
	public class ES3UserType_StaffData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_StaffData() : base(typeof(almost.StaffData)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// Writes the five keys in a fixed order, but loading matches them by name, so reordering
		/// these lines does not break existing saves.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.StaffData)obj;
			
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("useShopInv", instance.useShopInv, ES3Type_bool.Instance);
			writer.WriteProperty("id", instance.id, ES3Type_string.Instance);
			writer.WriteProperty("npcName", instance.npcName, ES3Type_string.Instance);
			writer.WriteProperty("payload", instance.payload, ES3Type_byteArray.Instance);
		}

		/// <summary>
		/// The boolean useShopInv is read through ES3Type_bool, the same serializer it was written
		/// with, so its stored form matches on both sides.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.StaffData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "position":
						instance.position = reader.Read<UnityEngine.Vector3>(ES3Type_Vector3.Instance);
						break;
					case "useShopInv":
						instance.useShopInv = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "id":
						instance.id = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "npcName":
						instance.npcName = reader.Read<System.String>(ES3Type_string.Instance);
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
		
		/// <summary>
		/// Fields of a new StaffData that are missing from the save stay at their defaults.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.StaffData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of StaffData, built on ES3UserType_StaffData.Instance.
	/// </summary>
	public class ES3UserType_StaffDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_StaffDataArray() : base(typeof(almost.StaffData[]), ES3UserType_StaffData.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// SupplementData uses the shared transform, quality, byteData, shopID and soName keys, plus a
	/// float timeRemaining.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("timeRemaining", "position", "rotation", "quality", "byteData", "shopID", "soName")]
	public class ES3UserType_SupplementData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_SupplementData() : base(typeof(almost.SupplementData)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// timeRemaining is written first, then the same six shared properties in the same order as
		/// the trash serializer writes them.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.SupplementData)obj;
			
			writer.WriteProperty("timeRemaining", instance.timeRemaining, ES3Type_float.Instance);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

		/// <summary>
		/// The float keys timeRemaining and quality are each assigned by their own case, so a save
		/// holding only one of them still loads the other field as its default.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.SupplementData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "timeRemaining":
						instance.timeRemaining = reader.Read<System.Single>(ES3Type_float.Instance);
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
		
		/// <summary>
		/// Builds the element that the WeedData serializer's supplements list is read into when the
		/// list's element serializer resolves to this type.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.SupplementData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of SupplementData, using ES3UserType_SupplementData.Instance captured at
	/// construction.
	/// </summary>
	public class ES3UserType_SupplementDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_SupplementDataArray() : base(typeof(almost.SupplementData[]), ES3UserType_SupplementData.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// TrashData carries exactly the six shared properties and nothing more.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("position", "rotation", "quality", "byteData", "shopID", "soName")]
	public class ES3UserType_TrashData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_TrashData() : base(typeof(almost.TrashData)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// Each value goes through the same ES3Type that ReadObject later passes to Read, which
		/// keeps the written and read forms paired.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.TrashData)obj;
			
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

		/// <summary>
		/// Unknown names are skipped here as well, so a save written with extra keys for this type
		/// still loads its six fields.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.TrashData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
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
		
		/// <summary>
		/// Builds a new TrashData and fills it through the two-argument overload.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.TrashData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of TrashData, built on ES3UserType_TrashData.Instance.
	/// </summary>
	public class ES3UserType_TrashDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_TrashDataArray() : base(typeof(almost.TrashData[]), ES3UserType_TrashData.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// Stores the one- and two-letter field names of TrippyEventData as its keys: three ints (s, f,
	/// c), two floats (lA, lC) and a byte-array payload.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("s", "f", "c", "lA", "lC", "payload")]
	public class ES3UserType_TrippyEventData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_TrippyEventData() : base(typeof(almost.TrippyEventData)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// The short names are written exactly as they are, so the keys in the save file are the
		/// same strings.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.TrippyEventData)obj;
			
			writer.WriteProperty("s", instance.s, ES3Type_int.Instance);
			writer.WriteProperty("f", instance.f, ES3Type_int.Instance);
			writer.WriteProperty("c", instance.c, ES3Type_int.Instance);
			writer.WriteProperty("lA", instance.lA, ES3Type_float.Instance);
			writer.WriteProperty("lC", instance.lC, ES3Type_float.Instance);
			writer.WriteProperty("payload", instance.payload, ES3Type_byteArray.Instance);
		}

		/// <summary>
		/// Each case string must match the key written above character for character, because a
		/// mismatch sends the value to Skip and leaves the field unset.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.TrippyEventData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "s":
						instance.s = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "f":
						instance.f = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "c":
						instance.c = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "lA":
						instance.lA = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "lC":
						instance.lC = reader.Read<System.Single>(ES3Type_float.Instance);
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
		
		/// <summary>
		/// Builds a new TrippyEventData, then fills it through the two-argument overload.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.TrippyEventData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of TrippyEventData, using ES3UserType_TrippyEventData.Instance.
	/// </summary>
	public class ES3UserType_TrippyEventDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_TrippyEventDataArray() : base(typeof(almost.TrippyEventData[]), ES3UserType_TrippyEventData.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// TwitchSettings stores a list of TwitchViewerPermissions plus seven boolean flags.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("permissions", "replyInChat", "showNotifications", "showOverlay", "showSpeech", "spawnViewers", "spawnFollowers", "spawnSubscribers")]
	public class ES3UserType_TwitchSettings : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_TwitchSettings() : base(typeof(almost.TwitchSettings)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// permissions is written without an ES3Type, so its element serializer is picked by
		/// runtime type; the seven flags use ES3Type_bool.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.TwitchSettings)obj;
			
			writer.WriteProperty("permissions", instance.permissions);
			writer.WriteProperty("replyInChat", instance.replyInChat, ES3Type_bool.Instance);
			writer.WriteProperty("showNotifications", instance.showNotifications, ES3Type_bool.Instance);
			writer.WriteProperty("showOverlay", instance.showOverlay, ES3Type_bool.Instance);
			writer.WriteProperty("showSpeech", instance.showSpeech, ES3Type_bool.Instance);
			writer.WriteProperty("spawnViewers", instance.spawnViewers, ES3Type_bool.Instance);
			writer.WriteProperty("spawnFollowers", instance.spawnFollowers, ES3Type_bool.Instance);
			writer.WriteProperty("spawnSubscribers", instance.spawnSubscribers, ES3Type_bool.Instance);
		}

		/// <summary>
		/// A save that lacks permissions leaves the field at whatever the TwitchSettings
		/// constructor gives it, which may be null.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.TwitchSettings)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "permissions":
						// Reads the list by generic type. The loaded list replaces any list
						// already on the instance rather than adding to it.
						instance.permissions = reader.Read<System.Collections.Generic.List<almost.TwitchViewerPermissions>>();
						break;
					case "replyInChat":
						instance.replyInChat = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "showNotifications":
						instance.showNotifications = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "showOverlay":
						instance.showOverlay = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "showSpeech":
						instance.showSpeech = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "spawnViewers":
						instance.spawnViewers = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "spawnFollowers":
						instance.spawnFollowers = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "spawnSubscribers":
						instance.spawnSubscribers = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		/// <summary>
		/// Builds a new TwitchSettings and fills it through the two-argument overload.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.TwitchSettings();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of TwitchSettings, built on ES3UserType_TwitchSettings.Instance.
	/// </summary>
	public class ES3UserType_TwitchSettingsArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_TwitchSettingsArray() : base(typeof(almost.TwitchSettings[]), ES3UserType_TwitchSettings.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// TwitchViewerPermissions has a string featureID and six boolean flags, whose keys use the
	/// capitalized field names as they stand.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("featureID", "IsBroadcaster", "IsModerator", "IsVip", "IsSubscriber", "IsViewer", "IsEnabled")]
	public class ES3UserType_TwitchViewerPermissions : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_TwitchViewerPermissions() : base(typeof(almost.TwitchViewerPermissions)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// Because the keys are capitalized, "IsVip" and "isVip" are different keys, and only the
		/// first is loaded back.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.TwitchViewerPermissions)obj;
			
			writer.WriteProperty("featureID", instance.featureID, ES3Type_string.Instance);
			writer.WriteProperty("IsBroadcaster", instance.IsBroadcaster, ES3Type_bool.Instance);
			writer.WriteProperty("IsModerator", instance.IsModerator, ES3Type_bool.Instance);
			writer.WriteProperty("IsVip", instance.IsVip, ES3Type_bool.Instance);
			writer.WriteProperty("IsSubscriber", instance.IsSubscriber, ES3Type_bool.Instance);
			writer.WriteProperty("IsViewer", instance.IsViewer, ES3Type_bool.Instance);
			writer.WriteProperty("IsEnabled", instance.IsEnabled, ES3Type_bool.Instance);
		}

		/// <summary>
		/// Flags missing from a save stay false unless the class's own initializers set them
		/// otherwise.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.TwitchViewerPermissions)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "featureID":
						instance.featureID = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "IsBroadcaster":
						instance.IsBroadcaster = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsModerator":
						instance.IsModerator = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsVip":
						instance.IsVip = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsSubscriber":
						instance.IsSubscriber = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsViewer":
						instance.IsViewer = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "IsEnabled":
						instance.IsEnabled = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		/// <summary>
		/// Builds a new TwitchViewerPermissions, then fills it through the two-argument overload.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.TwitchViewerPermissions();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of TwitchViewerPermissions, using ES3UserType_TwitchViewerPermissions.Instance.
	/// </summary>
	public class ES3UserType_TwitchViewerPermissionsArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_TwitchViewerPermissionsArray() : base(typeof(almost.TwitchViewerPermissions[]), ES3UserType_TwitchViewerPermissions.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// UpgradeInventoryItem mixes five public fields with two private fields named
	/// "&lt;Locked&gt;k__BackingField" and "&lt;Unlimited&gt;k__BackingField", reached by their
	/// field-name strings.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("InUse", "id", "quantity", "quality", "payload", "<Locked>k__BackingField", "<Unlimited>k__BackingField")]
	public class ES3UserType_UpgradeInventoryItem : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_UpgradeInventoryItem() : base(typeof(almost.UpgradeInventoryItem)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// The public fields are written directly. The two private fields cannot be accessed here,
		/// so they are written by name through WritePrivateField.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.UpgradeInventoryItem)obj;
			
			writer.WriteProperty("InUse", instance.InUse, ES3Type_bool.Instance);
			writer.WriteProperty("id", instance.id, ES3Type_string.Instance);
			writer.WriteProperty("quantity", instance.quantity, ES3Type_int.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("payload", instance.payload, ES3Type_byteArray.Instance);
			// WritePrivateField looks the field up on the instance by this exact string, so
			// renaming the matching member on the class breaks the lookup.
			writer.WritePrivateField("<Locked>k__BackingField", instance);
			writer.WritePrivateField("<Unlimited>k__BackingField", instance);
		}

		/// <summary>
		/// The two private-field cases read their boolean without an explicit ES3Type and assign it
		/// with SetPrivateField, rather than through a field on the instance.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.UpgradeInventoryItem)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "InUse":
						instance.InUse = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "id":
						instance.id = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "quantity":
						instance.quantity = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "quality":
						instance.quality = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "payload":
						instance.payload = reader.Read<System.Byte[]>(ES3Type_byteArray.Instance);
						break;
					case "<Locked>k__BackingField":
						// The value is read first and then set by field name; the string must
						// match both the key written in WriteObject and the field's actual name.
						reader.SetPrivateField("<Locked>k__BackingField", reader.Read<System.Boolean>(), instance);
						break;
					case "<Unlimited>k__BackingField":
						reader.SetPrivateField("<Unlimited>k__BackingField", reader.Read<System.Boolean>(), instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}
		
		/// <summary>
		/// Builds a new UpgradeInventoryItem with its parameterless constructor, so Locked and
		/// Unlimited keep their default values unless the save holds them.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.UpgradeInventoryItem();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of UpgradeInventoryItem, using ES3UserType_UpgradeInventoryItem.Instance.
	/// </summary>
	public class ES3UserType_UpgradeInventoryItemArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_UpgradeInventoryItemArray() : base(typeof(almost.UpgradeInventoryItem[]), ES3UserType_UpgradeInventoryItem.Instance)
		{
			Instance = this;
		}
	}

	/// <summary>
	/// WeedData is the largest type, with 18 properties. It adds floats for growth, water and the
	/// mite and mold values, a boolean infected, and a nested list of SupplementData on top of the
	/// six shared properties.
	/// </summary>
	[UnityEngine.Scripting.PreserveAttribute]
	[ES3PropertiesAttribute("growTime", "growProgress", "growYield", "waterRemaining", "mite", "mold", "miteProgress", "moldProgress", "supplements", "mite2", "miteProgress2", "infected", "position", "rotation", "quality", "byteData", "shopID", "soName")]
	public class ES3UserType_WeedData : ES3ObjectType
	{
		public static ES3Type Instance;

		public ES3UserType_WeedData() : base(typeof(almost.WeedData)){ Instance = this; priority = 1;}

		
		/// <summary>
		/// mite2 and miteProgress2 are separate keys from mite and miteProgress, so each pair is
		/// stored and restored on its own.
		/// </summary>
		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (almost.WeedData)obj;
			
			writer.WriteProperty("growTime", instance.growTime, ES3Type_float.Instance);
			writer.WriteProperty("growProgress", instance.growProgress, ES3Type_float.Instance);
			writer.WriteProperty("growYield", instance.growYield, ES3Type_float.Instance);
			writer.WriteProperty("waterRemaining", instance.waterRemaining, ES3Type_float.Instance);
			writer.WriteProperty("mite", instance.mite, ES3Type_float.Instance);
			writer.WriteProperty("mold", instance.mold, ES3Type_float.Instance);
			writer.WriteProperty("miteProgress", instance.miteProgress, ES3Type_float.Instance);
			writer.WriteProperty("moldProgress", instance.moldProgress, ES3Type_float.Instance);
			// supplements has no explicit ES3Type, so each SupplementData element is serialized by
			// whatever serializer is registered for its runtime type.
			writer.WriteProperty("supplements", instance.supplements);
			writer.WriteProperty("mite2", instance.mite2, ES3Type_float.Instance);
			writer.WriteProperty("miteProgress2", instance.miteProgress2, ES3Type_float.Instance);
			writer.WriteProperty("infected", instance.infected, ES3Type_bool.Instance);
			writer.WriteProperty("position", instance.position, ES3Type_Vector3.Instance);
			writer.WriteProperty("rotation", instance.rotation, ES3Type_Quaternion.Instance);
			writer.WriteProperty("quality", instance.quality, ES3Type_float.Instance);
			writer.WriteProperty("byteData", instance.byteData, ES3Type_byteArray.Instance);
			writer.WriteProperty("shopID", instance.shopID, ES3Type_string.Instance);
			writer.WriteProperty("soName", instance.soName, ES3Type_string.Instance);
		}

		/// <summary>
		/// A save written before a key existed, for example one with no mite2, loads normally and
		/// leaves that field at its default.
		/// </summary>
		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (almost.WeedData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					
					case "growTime":
						instance.growTime = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "growProgress":
						instance.growProgress = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "growYield":
						instance.growYield = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "waterRemaining":
						instance.waterRemaining = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "mite":
						instance.mite = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "mold":
						instance.mold = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "miteProgress":
						instance.miteProgress = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "moldProgress":
						instance.moldProgress = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "supplements":
						// Builds a fresh List<SupplementData> from the stored data, which replaces
						// the instance's current list.
						instance.supplements = reader.Read<System.Collections.Generic.List<almost.SupplementData>>();
						break;
					case "mite2":
						instance.mite2 = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "miteProgress2":
						instance.miteProgress2 = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					case "infected":
						instance.infected = reader.Read<System.Boolean>(ES3Type_bool.Instance);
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
		
		/// <summary>
		/// Builds a new WeedData, then fills it through the two-argument overload.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new almost.WeedData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	/// <summary>
	/// Array form of WeedData, taking ES3UserType_WeedData.Instance as it stands when this
	/// constructor runs.
	/// </summary>
	public class ES3UserType_WeedDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_WeedDataArray() : base(typeof(almost.WeedData[]), ES3UserType_WeedData.Instance)
		{
			Instance = this;
		}
	}
}
