/// <summary>
/// Game modes: normal play, the level, theme and adventure editors, editor test, and adventure.
/// </summary>
public enum GameMode { Normal, LevelEditor, LevelEditorTest, ThemeEditor, AdventureEditor, Adventure }
