/// <summary>
/// Lists the control modes on offer and looks up each mode's localized name and description in the
/// current language.
/// </summary>
public static class ControlModeExtensionMethods {
   /// <summary>
   /// The array has a fixed size of two, keyboard first, so any code that iterates it sees only
   /// these modes.
   /// </summary>
   public static ControlMode[] AllControlModes = new ControlMode[2] {
                                                                        ControlMode
                                                                           .KeyboardAction,
                                                                        ControlMode
                                                                           .GamepadAction
                                                                    };

    public static string GetDisplayName(this ControlMode ControlMode) {
        // The key is built from the enum name, so KeyboardAction reads
        // "ControlMode_Name_KeyboardAction".
        return Language.Current.GetValue("ControlMode_Name_" + ControlMode);
    }

    public static string GetDescription(this ControlMode ControlMode) {
        return Language.Current.GetValue("ControlMode_Description_"
                                         + ControlMode);
    }
}
