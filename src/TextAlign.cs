/*
 * Three text alignments, with Center as the default 0.
 */
using UnityEngine;

public enum TextAlign
{
	Center,
	Left,
	Right
}
