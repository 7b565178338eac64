/*
 * Routes enum-flagged events to receivers through one broadcaster per enum type, held in a static
 * dictionary. RegisterForEvents reflects over a receiver's generic interfaces, taking the first
 * type argument as the flag type and the second, if present, as the payload type. It creates the
 * broadcaster on first use, and DeRegisterForEvent walks the same interfaces to remove the
 * receiver. Send looks up the broadcaster by the flag's type and passes it flag and payload; a
 * flag type with no broadcaster only logs a message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;

namespace IxvoRa
{
    public static class GameEvents
    {
        /// <summary>
        /// Keyed by enum flag type; entries are never removed, even after all their receivers
        /// deregister.
        /// </summary>
        private static Dictionary<Type,GameEventBroadCaster> m_gameEventBroadCasters = new Dictionary<Type, GameEventBroadCaster>();

        private static void RegisterBroadCaster(Type t, GameEventBroadCaster caster )
        {
            if(!m_gameEventBroadCasters.ContainsKey(t))
                m_gameEventBroadCasters.Add(t,caster);
        }

        public static UnityAction FireEventAction<T>( T flag) where T : struct, IConvertible
        {
            // With a null payload, only receivers in the flag-only list are reached.
            return () => Send<T, object>( flag , null);
        }
        public static UnityAction FireEventAction<T,TU>(T flag, TU payload) where T : struct, IConvertible where TU : class
        {
            return () => Send( flag , payload);
        }

        public static void Send<T>( T flag) where T : struct, IConvertible
        {
            // Casting null to EventData fixes the payload type argument; the null payload still
            // reaches only flag-only receivers.
            Send( flag , (EventData) null );
        }

        public static void Send<T,TU>(T flag, TU payload ) where T : struct,IConvertible where TU : class
        {
            Type flagType = typeof(T);
            // Checked at run time because the constraint admits any IConvertible struct, such as
            // int.
            if(!flagType.IsEnum)
                return;

            GameEventBroadCaster broadcaster = null;
            if( m_gameEventBroadCasters.TryGetValue( flagType , out broadcaster ) )
            {
                broadcaster.BroadcastEvent<T,TU>(flag,payload);
                return;
            }

            Debug.LogFormat("No broadcasters available for type {0}, have you called GameEvents.RegisterForEvents with a IGameEventReceiver<{1}> implementation?", flagType.Name, flagType.Name);
        }
        public static void DeRegisterForEvent( IGameEventReceiverBase receiver)
        {
            GameEventBroadCaster broadCaster = null;
            foreach( Type[] receiverInterface in GetCoupledReceiverType(receiver) )
            {
                Type flagType = null;
                Type payloadType = null;
                if( receiverInterface.Length == 2)
                {
                    flagType = receiverInterface[0];
                    payloadType = receiverInterface[1];
                }
                else
                {
                    flagType = receiverInterface[0];
                }
                if( m_gameEventBroadCasters.TryGetValue( flagType ,out broadCaster) )
                    broadCaster.DeRegisterReceiver(receiver,payloadType);
            }
        }

        /// <summary>
        /// Each generic interface yields its type arguments. A receiver of
        /// IGameEventReceiver&lt;TFlag, TPayload&gt; therefore yields that pair and also, through
        /// inheritance, the single TFlag of the flag-only interface.
        /// </summary>
        private static IEnumerable<Type[]> GetCoupledReceiverType(IGameEventReceiverBase receiver)
        {
            Type[] types = receiver.GetType().GetInterfaces();
            foreach (Type t in types)
            {
                if (t.IsGenericType)
                {
                    yield return t.GetGenericArguments();
                }
            }
        }

        public static void RegisterForEvents(IGameEventReceiverBase receiver)
        {
            GameEventBroadCaster broadCaster = null;

            foreach( Type[] receiverInterface in GetCoupledReceiverType(receiver) )
            {
                Type flagType = null;
                Type payloadType = null;
                if( receiverInterface.Length == 2)
                {
                    flagType = receiverInterface[0];
                    payloadType = receiverInterface[1];
                }
                else
                {
                    flagType = receiverInterface[0];
                }
                if( m_gameEventBroadCasters.TryGetValue( flagType ,out broadCaster) )
                    broadCaster.RegisterReceiver(receiver,payloadType);
                else
                {
                    // Created on the first registration for this flag type.
                    broadCaster = new GameEventBroadCaster();
                    broadCaster.RegisterReceiver(receiver,payloadType);
                    RegisterBroadCaster( flagType , broadCaster);
                }
            }
        }
    }
}
