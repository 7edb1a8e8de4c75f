/*
 * Holds the localized name and description for each key bind. Initialize builds these once into an
 * array indexed by the enum value, and GetDataForBind reads them back.
 */
using System;
using UnityEngine;

public class KeyBindData {
    public readonly KeyBind Bind;

    public readonly string Name;
    public readonly string Description;

    public KeyBindData(KeyBind Bind) {
        this.Bind = Bind;
        if (Bind == KeyBind.None) {
            this.Name = string.Empty;
            this.Description = string.Empty;
            return;
        }

        string fullName = Bind.ToString();
        // Everything from "_UKB" onward is dropped, so an enum name such as X_UKB2 would look up
        // the token X.
        int indexOfXTag = fullName.IndexOf("_UKB");
        string tokenName;
        if (indexOfXTag >= 0) {
            tokenName = fullName.Substring(0, indexOfXTag);
        } else {
            tokenName = fullName;
        }

        // Binds whose names start with Unused get no lookup, which leaves Name and Description
        // null.
        if (!Bind.ToString().StartsWith("Unused")) {
            this.Name = Language.Current.GetValueOnce("KeyBind_Name_"
                                                      + tokenName);

            this.Description
                = Language.Current.GetValueOnce("KeyBind_Description_"
                                                + tokenName);
        }
    }

    private static readonly KeyBindData[] internalArray
        = new KeyBindData[(int)KeyBind.Length];

    public static void Initialize() {
        for (KeyBind keyBind = KeyBind.None; keyBind < KeyBind.Length;
            keyBind = keyBind + 1) {
            KeyBindData.internalArray[(int)keyBind]
                = new KeyBindData(keyBind);
        }
    }

    /// <summary>
    /// Returns null until Initialize has run.
    /// </summary>
    public static KeyBindData GetDataForBind(KeyBind Bind) {
        return KeyBindData.internalArray[(int)Bind];
    }
}
