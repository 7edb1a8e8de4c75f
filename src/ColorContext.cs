/// <summary>
/// Three color contexts: normal, before a block, and before a block in the plural.
/// </summary>
public enum ColorContext { Normal, BeforeBlock, BeforeBlockPlural }
