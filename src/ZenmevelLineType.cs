/*
 * Line drawing styles: Normal at zero, then Basic and Dotted.
 */
using UnityEngine;
using Ionic.Zlib;

public enum ZenmevelLineType : int {
    Normal = 0, Basic = 1, Dotted = 2
}
