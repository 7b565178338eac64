/*
 * Keeps receiver lists for one flag type, keyed by payload type, and dispatches events to them.
 * Receivers registered with no payload type are filed under EventData and get every broadcast.
 * Those under a payload type get an event only when a non-null payload of exactly that static type
 * is sent. Each receiver gets the two-argument call if it implements the matching payload
 * interface, otherwise the flag-only call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using IxvoRa;

namespace IxvoRa
{
    public class GameEventBroadCaster  {

        private readonly Type m_flagOnlyType = typeof(EventData);
        private Dictionary<Type, List<IGameEventReceiverBase>> m_receivers = new Dictionary<Type, List<IGameEventReceiverBase>>();

        public GameEventBroadCaster()
        {
        }


        public void RegisterReceiver( IGameEventReceiverBase receiver, Type payloadType)
        {
            if(payloadType == null)
                payloadType = typeof(EventData);

            if( m_receivers.ContainsKey( payloadType ) )
            {
                // Duplicates are not checked, so registering twice adds the receiver twice.
                m_receivers[payloadType].Add( receiver );
            }
            else
            {
                m_receivers.Add(payloadType, new List<IGameEventReceiverBase>
                {
                    receiver
                });
            }
        }

        public void DeRegisterReceiver(IGameEventReceiverBase receiver, Type payloadType)
        {
            if(payloadType == null)
                payloadType = typeof(EventData);
            if( m_receivers.ContainsKey( payloadType ) )
            {
               // List.Remove drops only the first occurrence, and an emptied list stays in the
               // dictionary.
               m_receivers[payloadType].Remove( receiver );
            }
        }

        public void BroadcastEvent<TFlag, TPayload>(TFlag flag, TPayload payload) where TFlag : struct, IConvertible where TPayload : class
        {
            List<IGameEventReceiverBase> receivers = null;
            if (m_receivers.ContainsKey(m_flagOnlyType))
            {
                // Copied so the AddRange below does not grow the stored flag-only list.
                receivers = new List<IGameEventReceiverBase>(m_receivers[m_flagOnlyType]);
            }

            if (payload != null)
            {
                Type payloadType = typeof(TPayload);

                if( m_receivers.ContainsKey( payloadType ) )
                {
                    if( receivers == null )
                    {
                        receivers = m_receivers[ payloadType ];
                    }
                    else
                    {
                        // Adds only payload receivers not already present, so a receiver in both
                        // lists is called once.
                        receivers.AddRange( m_receivers[ payloadType ].FindAll(r => !receivers.Contains(r)) );
                    }
                }

            }

            if (receivers != null)
            {
                foreach (IGameEventReceiverBase r in receivers)
                {
                    // Tried first because the payload interface extends the flag-only one; a match
                    // gets the two-argument call even when the payload is null.
                    IGameEventReceiver<TFlag,TPayload> receiver = r as IGameEventReceiver<TFlag, TPayload> ;
                    if(null != receiver)
                        receiver.OnEventReceived( flag, payload );
                    else
                    {
                        IGameEventReceiver<TFlag> flagReceiver = r as IGameEventReceiver<TFlag> ;
                        if( null != flagReceiver )
                            flagReceiver.OnEventReceived( flag );
                    }
                }
            }
        }
    }
}
