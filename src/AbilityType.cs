/*
 * Numbers the abilities a queued use can request. Values 0 to 24 index AbilityTypeData.Lookup,
 * which Initialize fills for each integer below 25; Length holds that count.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AbilityType : int {
	None=0,
	PlayExitCrossChunkEffectFromMainMenu=1,
	QuitGame=2,
	QuitGameAndExitToOS=3,
	ProcessDisconnectionOfPlayer=4,
	RenamePlayer=5,
	ChangeSimulationSpeed=6,
	StartContract=7,
	EndCombat=8,
	SetHomeFleetDestination=9,
	BuyInformant=10,
	AbandonContract=11,
	Bribe=12,
	RepopulateContracts=13,
	SetCombatShipDestination=14,
	SetCombatShipTarget=15,
	StartWithdraw=16,
	StartCombatAfterLookingAround=17,
	ClearSpecialAbilities=18,
	AddSpecialAbility=19,
	UseDirectUseSystem=20,
	AuthorizeWeaponToFire=21,
	DeployDrone=22,
	BuyRepairs=23,
	SwitchPlayerDirectedWeapon=24,
	Length=25,
}
