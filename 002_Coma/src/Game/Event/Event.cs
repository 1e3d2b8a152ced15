/*
 * Defines the payloads sent through the event system: actor hit and skill slot notices, scene and
 * field camera events, and character, ammo, item, effect and hit events, each filled by its
 * constructor. Several payloads keep actor, ammo and target as ID fields, while others such as
 * CreateItem and CreateEffect hold the objects themselves. EventSerializeHelper turns objects into
 * Base64 text with BinaryFormatter and back again. It uses one lazily built formatter whose binder
 * decides which types may be resolved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CommonDataClass;

namespace Coma.Game.Event
{
	#region IngameEvent
	/// <summary>
	/// Class form of a hit notice with readonly fields, unlike the mutable ActorHit struct below.
	/// </summary>
	public class ActorHitted : EventData
	{
		public readonly ID<Actor> sender;
		public readonly ID<Ammo> ammo;
		public readonly ID<Actor> target;
		public readonly Power power;

		public ActorHitted( Actor sender, Ammo ammo, Actor target, Power power )
		{
			this.sender = sender;
			this.ammo = ammo;
			this.target = target;
			this.power = power;
		}
	}

	/// <summary>
	/// Carries the full state of one skill slot; ActorSkillEnabled and ActorSkillChanged carry
	/// subsets of the same fields, keyed by the same actor and index.
	/// </summary>
	public class ActorSkillRegistered : EventData
	{
		public readonly ID<Actor> actor;
		public readonly int index;
		public readonly int maxStacks;
		public readonly int chargedStacks;
		public readonly float chargeTime;
		public readonly float chargedTime;
		public readonly bool enabled;
		public readonly bool charging;
		public readonly bool opened;

		public ActorSkillRegistered(
			Actor actor, 
			int index, 
			int maxStacks, 
			int chargedStacks, 
			float chargeTime, 
			float chargedTime, 
			bool enabled, 
			bool charging,
			bool opened )
		{
			this.actor = actor;
			this.index = index;
			this.maxStacks = maxStacks;
			this.chargedStacks = chargedStacks;
			this.chargeTime = chargeTime;
			this.chargedTime = chargedTime;
			this.enabled = enabled;
			this.charging = charging;
			this.opened = opened;
		}
	}

	public class ActorSkillEnabled : EventData
	{
		public readonly ID<Actor> actor;
		public readonly int index;
		public readonly bool enabled;

		public ActorSkillEnabled( Actor actor, int index, bool enabled )
		{
			this.actor = actor;
			this.index = index;
            this.enabled = enabled;
		}
	}

	public class ActorSkillChanged : EventData
	{
		public readonly ID<Actor> actor;
		public readonly int index;
		public readonly int chargedStacks;
		public readonly float chargedTime;
		public readonly bool charging;

		public ActorSkillChanged( Actor actor, int index, int chargedStacks, float chargedTime, bool charging )
		{
			this.actor = actor;
			this.index = index;
			this.chargedStacks = chargedStacks;
			this.chargedTime = chargedTime;
			this.charging = charging;
		}
	}

	public class ActorSkillActivated : EventData
	{
		public readonly int index;
		public readonly ID<Actor> sender;

		public ActorSkillActivated( int index, Actor sender )
		{
			this.index = index;
			this.sender = sender;
		}
	}
	#endregion

	#region SerializeHelper
	public class EventSerializeHelper
	{
		/// <summary>
		/// Resolves each type named in the stream and throws SerializationException for any type it
		/// does not allow, which stops deserialization.
		/// </summary>
		class EventSerializationBinder : SerializationBinder
		{
			public override Type BindToType( string assemblyName, string typeName )
			{
				// Type.GetType returns null for an unknown name, and that name is rejected the
				// same way as a disallowed type.
				Type type = Type.GetType( string.Format( "{0}, {1}", typeName, assemblyName ) );
				if( type == null || !IsAllowed( type ) )
					throw new SerializationException( "Type not allowed: " + typeName );
				return type;
			}

			static bool IsAllowed( Type type )
			{
				// Arrays are judged by their element type, recursively, so int[][] is allowed.
				if( type.IsArray )
					return IsAllowed( type.GetElementType() );

				// A generic type needs every type argument allowed and a definition that is List<>
				// or declared in this assembly: List<int> passes, while Dictionary<string,int>
				// fails.
				if( type.IsGenericType )
				{
					foreach( Type argument in type.GetGenericArguments() )
					{
						if( !IsAllowed( argument ) )
							return false;
					}
					Type definition = type.GetGenericTypeDefinition();
					return definition.Assembly == typeof( EventSerializeHelper ).Assembly || definition == typeof( List<> );
				}

				// Non-generic types pass when they are primitive, enum, string, or declared in the
				// same assembly as this helper.
				return type.IsPrimitive || type.IsEnum || type == typeof( string ) || type.Assembly == typeof( EventSerializeHelper ).Assembly;
			}
		}

		static BinaryFormatter formatterInstance = null;
		/// <summary>
		/// Built once on first use and shared by Serialize and Deserialize; the setter ignores any
		/// assignment.
		/// </summary>
		static BinaryFormatter formatter
		{
			get
			{
				if( formatterInstance == null )
				{
					formatterInstance = new BinaryFormatter();
					// Simple assembly names leave version details out of the stream, and the
					// attached binder makes every deserialized type go through IsAllowed.
					formatterInstance.AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple;
					formatterInstance.TypeFormat = System.Runtime.Serialization.Formatters.FormatterTypeStyle.TypesWhenNeeded;
					formatterInstance.FilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
					formatterInstance.Binder = new EventSerializationBinder();
				}
				return formatterInstance;
			}

			set { }
		}

		public static string Serialize( object o )
		{
			MemoryStream streamInstance = new MemoryStream();
			formatter.Serialize( streamInstance, o );
			// GetBuffer can return a buffer longer than the data written, so only the first Length
			// bytes are encoded.
			return Convert.ToBase64String( streamInstance.GetBuffer(), 0, (int)streamInstance.Length );
		}

		public static object Deserialize( string base64str )
		{
			// Invalid Base64 throws FormatException before the formatter runs.
			MemoryStream streamInstance = new MemoryStream( Convert.FromBase64String( base64str ) );
			return formatter.Deserialize( streamInstance );
		}
	}
	#endregion

	/// <summary>
	/// The payloads from here on are mutable structs, so a copy passed around does not share field
	/// changes with the original.
	/// </summary>
	public struct StringValue : EventData
	{
		public string id;
		public string[] values;

		public StringValue( string id, params string[] values )
		{
			this.id = id;
			this.values = values;
		}
	}

	public struct SceneAnimationComplete : EventData
	{
		public string id;

		public SceneAnimationComplete( string id )
		{
			this.id = id;
		}
	}

	#region FieldEvent
	public struct SetFieldCameraTarget : EventData
	{
		public UnityEngine.GameObject target;
		public float priority;
		public bool reset;

		public SetFieldCameraTarget( UnityEngine.GameObject target, float priority, bool reset )
		{
			this.target = target;
			this.priority = priority;
			this.reset = reset;
		}
	}

	public struct BlendFieldCamera : EventData
	{
		public string id;
		public float time;

		public BlendFieldCamera( string id, float time )
		{
			this.id = id;
			this.time = time;
		}
	}

	public struct ShakeFieldCamera : EventData
	{
		public string id;

		public ShakeFieldCamera( string id )
		{
			this.id = id;
		}
	}

	/// <summary>
	/// Marked with EventNeedsSync in addition to EventData, as is ChangeModeState.
	/// </summary>
	public struct SetStageResult : EventData, EventNeedsSync
	{
		public Data.UIStageResult stageResult;
		public Actor.Camp serverCamp;

		public SetStageResult( Data.UIStageResult stageResult, Actor.Camp serverCamp )
		{
			this.stageResult = stageResult;
			this.serverCamp = serverCamp;
		}
	}

	public struct ChangeModeState : EventData, EventNeedsSync
	{
		public string[] path;

		public ChangeModeState( string[] path )
		{
			this.path = path;
		}
	}
	#endregion

	#region CharacterEvent
	public struct CharacterCreated : EventData
	{
		public Character character;

		public CharacterCreated( Character character )
		{
			this.character = character;
		}
	}
	#endregion

	#region AmmoEvent
	/// <summary>
	/// A serializable class implementing EventData1, unlike the EventData structs around it.
	/// </summary>
	[Serializable]
	public class CreateAmmo : EventData1
	{
		/// <summary>
		/// Holds either an ammo id string or a ready AmmoOrder, filled through the implicit
		/// conversions below.
		/// </summary>
		public class Order
		{
			string id;
			AmmoOrder order;

			/// <summary>
			/// A direct order wins. Otherwise the id is resolved on the given actor, and with no
			/// actor the result is null.
			/// </summary>
			public AmmoOrder Get( Actor actor )
			{
				if( order != null )
					return order;

				if( actor != null )
					return actor.GetAmmoOrder( id );

				return null;
			}

			public static implicit operator Order( string e )
			{
				Order instance = new Order();
				instance.id = e;
				return instance;
			}

			/// <summary>
			/// Each conversion back returns only its own field. An Order made from an AmmoOrder
			/// converts to a null string, and one made from a string converts to a null AmmoOrder,
			/// so Get is needed to resolve the id form.
			/// </summary>
			public static implicit operator string( Order e )
			{
				return e.id;
			}

			public static implicit operator Order( AmmoOrder e )
			{
				Order instance = new Order();
				instance.order = e;
				return instance;
			}

			public static implicit operator AmmoOrder( Order e )
			{
				return e.order;
			}
		}

		public ID<Actor> owner;
		public ID<Actor> target;
		public Order order;
		public Vector3 position;
		public Quaternion rotation;
		public float power;
		public Power.Flags flags;

		public CreateAmmo(
			Actor owner,
			Actor target,
			Order order,
			Vector3 position,
			Quaternion rotation,
			float power,
			Power.Flags flags )
		{
			this.owner = owner;
			this.target = target;
			this.order = order;
			this.position = position;
			this.rotation = rotation;
			this.power = power;
			this.flags = flags;
		}
	}

	/// <summary>
	/// Each constructor sets one criterion and leaves the other null.
	/// </summary>
	public struct RemoveAmmo : EventData
	{
		public ControlID controlID;
		public ID<Actor> owner;

		public RemoveAmmo( ControlID controlID )
		{
			this.controlID = controlID;
			this.owner = null;
		}

		public RemoveAmmo( Actor owner )
		{
			this.controlID = null;
			this.owner = owner;
		}
	}
	#endregion

	#region ItemEvent
	/// <summary>
	/// Holds the Actor object itself rather than an ID, as do ItemCreated's item and CreateEffect's
	/// owner.
	/// </summary>
	public struct CreateItem : EventData
	{
		public Actor owner;
		public UnityEngine.Vector3 position;
		public UnityEngine.Quaternion rotation;
		public ItemOrder order;

		public CreateItem( Actor owner, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, ItemOrder order )
		{
			this.owner = owner;
			this.position = position;
			this.rotation = rotation;
			this.order = order;
		}
	}

	public struct ItemCreated : EventData
	{
		public Item item;

		public ItemCreated( Item item )
		{
			this.item = item;
		}
	}
	#endregion

	#region EffectEvent
	public struct CreateEffect : EventData
	{
		public ControlID controlID;
		public Actor owner;
		public EffectOrder order;

		public CreateEffect( ControlID controlID, Actor owner, EffectOrder order )
		{
			this.controlID = controlID;
			this.owner = owner;
			this.order = order;
		}
	}

	///<summary>
	/// Effect를 파괴한다.
	/// 기본 인자로 주어진 controlID에 해당하는 이펙트를 파괴한다.
	/// owner를 이벤트에 대한 실행 규칙이 달라진다.
	/// owner가 null이고 controlID가 null이 아닌 경우 - controlID에 해당하는 Effect를 모두 파괴한다.
	/// owner가 null이 아니고 controlID가 null인 경우 - owner에 해당하는 Effect를 모두 파괴한다.
	/// 두 값이 모두 null이 아닌 경우 - owner가 소유한 Effect지 아닌지 판단하여 파괴한다.
	/// </summary>
	public struct RemoveEffect : EventData
	{
		public ControlID controlID;
		public ID<Actor> owner;
		public string name;

		public RemoveEffect( ControlID controlID )
		{
			this.controlID = controlID;
			this.owner = null;
			// Name defaults to an empty string, not null, in the single-criterion constructors.
			this.name = string.Empty;
		}

		public RemoveEffect( Actor owner )
		{
			this.controlID = null;
			this.owner = owner;
			this.name = string.Empty;
		}

		public RemoveEffect( ControlID controlID, Actor owner, string name )
		{
			this.controlID = controlID;
			this.owner = owner;
			this.name = name;
		}
	}
	#endregion

	#region TargetEvent
	public struct ActorHit : EventData
	{
		public ID<Actor> sender;
		public ID<Ammo> ammo;
		public ID<Actor> target;

		public Power power;
		public AmmoOrder.Reaction reaction;
		public StatusOrder[] statuses;

		public ActorHit(
			Actor sender,
			Ammo ammo,
			Actor target,
			Power power )
		{
			this.sender = sender;
			this.ammo = ammo;
			this.target = target;
			this.power = power;
			// The shorter overloads default reaction to Reaction.zero and statuses to an empty
			// array, so statuses is non-null unless the full overload is given null.
			this.reaction = AmmoOrder.Reaction.zero;
			this.statuses = new StatusOrder[0];
		}

		public ActorHit(
			Actor sender,
			Ammo ammo,
			Actor target,
			Power power,
			AmmoOrder.Reaction reaction )
		{
			this.sender = sender;
			this.ammo = ammo;
			this.target = target;
			this.power = power;
			this.reaction = reaction;
			this.statuses = new StatusOrder[0];
		}


		public ActorHit(
			Actor sender,
			Ammo ammo,
			Actor target,
			Power power,
			AmmoOrder.Reaction reaction,
			StatusOrder[] statuses )
		{
			this.sender = sender;
			this.ammo = ammo;
			this.target = target;
			this.power = power;
			this.reaction = reaction;
			this.statuses = statuses;
		}
	}
	#endregion
}
