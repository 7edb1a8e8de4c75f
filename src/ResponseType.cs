/*
 * Three response lengths, from Normal (0) down to VeryShort (2).
 */
using UnityEngine;

public enum ResponseType
{
	Normal,
	Short,
	VeryShort
}
