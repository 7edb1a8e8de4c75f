/// <summary>
/// Numbering starts at 1, so a default zero value matches no named direction.
/// </summary>
public enum BlockDirection { Up = 1, Down, Left, Right, UpDown, LeftRight, Length }
