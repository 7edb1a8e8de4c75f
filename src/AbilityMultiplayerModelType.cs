/*
 * Sets out how an ability travels in multiplayer: who may request it, and where it is processed or
 * preprocessed and then played back. It runs from server-only or client-only handling to mixed
 * client-and-server paths. NotSet is zero.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AbilityMultiplayerModelType : int {
	NotSet=0,
	MustBeRequestedByServerProcessOnServerPlaybackOnClients=1,
	MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients=2,
	MustBeRequestedByClientProcessOnServerPlaybackOnClients=3,
	PreprocessOnClientPlaybackOnServerAndRemoteClients=4,
	ProcessOnClientOnly=5,
	PreprocessOnClientOrServerPlaybackOnServerAndRemoteClients=6,
	NotApplicable=7,
}
