/*
 * Industry categories with None at zero and Length counting seventeen real entries.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AcutianIndustryType : int {
	None=0,
	Transportation=1,
	Communications=2,
	PublicUtilities=3,
	Mining=4,
	Services=5,
	WholesaleTrade=6,
	Finance=7,
	Insurance=8,
	RealEstate=9,
	Construction=10,
	RetailTrade=11,
	Entertainment=12,
	Arts=13,
	Scientific=14,
	Technical=15,
	WasteManagement=16,
	Defense=17,
	Length=18,
	/// <summary>
	/// Acutians is an alias with Defense's value, 17, not a new entry.
	/// </summary>
	Acutians=Defense,
}
