/*
 * Textbox validation modes, and a callback that supplies an integer for the asking textbox.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum ZenmevelTextboxValidationType {
    NONE=0, INTEGER=1, SERIALIZATION_SAFE_TEXT=2
}
public delegate int ZenmevelIntegerForTextboxDelegate( ZenmevelTextbox Requestor );
