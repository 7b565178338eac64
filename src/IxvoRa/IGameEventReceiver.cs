/*
 * Marker and generic interfaces a receiver implements so it is registered by flag type, and
 * optionally by payload type, and called back by the broadcaster.
 */
using System;
using UnityEngine;

namespace IxvoRa
{
    public interface IGameEventReceiverBase 
    {

    }
    public interface IGameEventReceiver<TFlag> : IGameEventReceiverBase where TFlag : struct, IConvertible
    {
       void OnEventReceived( TFlag flag );
    }

    public interface IGameEventReceiver<TFlag, TPayload> : IGameEventReceiver<TFlag> where TFlag : struct, IConvertible where TPayload : class
    {
        void OnEventReceived( TFlag flag , TPayload payload );
    }
}
