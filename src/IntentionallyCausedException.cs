/*
 * An Exception subtype that only passes its message to the base constructor.
 */
using System;
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public class IntentionallyCausedException : Exception {
    public IntentionallyCausedException( string Message ) : base( Message ) {
    }
}
