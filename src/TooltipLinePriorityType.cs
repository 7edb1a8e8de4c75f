/// <summary>
/// Tooltip line kinds, either plain or dropdown item, with Normal as the default.
/// </summary>
public enum TooltipLinePriorityType
{
	Normal,
	DropdownItem
}
