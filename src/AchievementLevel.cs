/*
 * Achievement tiers in rising order, from Bronze at zero to Gold.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AchievementLevel : int {
	Bronze=0,
	Silver=1,
	Gold=2,
}
