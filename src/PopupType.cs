/*
 * Two popup kinds: a rate-the-game prompt and a notifications prompt.
 */
using UnityEngine;

public enum PopupType
{
	RateGame,
	EnableNotifications
}
