/*
 * Declares a Unity component that has no fields, methods or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinPack : MonoBehaviour 
{
}
