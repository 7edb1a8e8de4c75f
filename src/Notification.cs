/// <summary>
/// Carries one game notification: its type data, the race, action, event and other enum values it
/// refers to, name and description strings, and any narrative pages. Instances come from Create or
/// DeserializeFrom, and SerializeTo writes the fields in the exact order DeserializeFrom reads them
/// back. GetIcon and GetHueShift choose visuals by notification type and fall back to the type's
/// defaults. RenderTooltip and GetDispatchProgressLogText share one text builder: it draws through
/// a renderer when one is given, and otherwise collects the same text into a per-instance buffer
/// and returns it.
/// </summary>
public class Notification
{
	/// <summary>
	/// Resolved once in the constructor from the NotificationType. Its Type is what gets serialized
	/// and what every switch below branches on.
	/// </summary>
	public NotificationTypeData TypeData;

	public AllianceType RelatedAllianceType;

	public RaceType RelatedRaceType;

	public DiseaseType RelatedDiseaseType;

	public NodeEventType RelatedEventType;

	public RaceActionType RelatedRaceActionType;

	public MetaMapNodeType RelatedMetaMapNodeType;

	public int RelatedInt;

	public string Name = string.Empty;

	public string Description = string.Empty;

	/// <summary>
	/// The list reference is readonly, so DeserializeFrom appends pages in place. SerializeTo
	/// writes the pages after their count.
	/// </summary>
	public readonly System.Collections.Generic.List<NarrativePage> Pages = new System.Collections.Generic.List<NarrativePage>();

	public string RelatedActionNameString = string.Empty;

	public string RelatedActionDescriptionString = string.Empty;

	public string RelatedActionDescriptionOnStartString = string.Empty;

	public string RelatedEventNameString = string.Empty;

	public string RelatedEventDescriptionString = string.Empty;

	/// <summary>
	/// One scratch buffer per instance, reused on every text build.
	/// GetTooltipOrDispatchProgressLogText resets it at the start and drains it at the end.
	/// </summary>
	private ZenmevelCharacterDoubleBuffer dispatchProgressLogTextBuffer = new ZenmevelCharacterDoubleBuffer();

	public delegate void ProcessorDelegate(Notification Item);

	/// <summary>
	/// Private, so instances come only from Create or DeserializeFrom. GetData resolves the shared
	/// data for the type.
	/// </summary>
	private Notification(NotificationType Type)
	{
		TypeData = Type.GetData();
	}

	public static Notification Create(NotificationType Type)
	{
		Notification notification = new Notification(Type);
		return notification;
	}

	public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
	{
		// The order of these writes is the record layout. DeserializeFrom must read the same
		// sequence, so adding or reordering a field means changing both methods together.
		Buffer.AddItem((int)TypeData.Type).AddItem(Name).AddItem(Description)
			.AddItem((int)RelatedAllianceType)
			.AddItem((int)RelatedRaceType)
			.AddItem((int)RelatedDiseaseType)
			.AddItem((int)RelatedEventType)
			.AddItem((int)RelatedRaceActionType)
			.AddItem((int)RelatedMetaMapNodeType)
			.AddItem(RelatedInt)
			.AddItem(RelatedActionNameString)
			.AddItem(RelatedActionDescriptionString)
			.AddItem(RelatedActionDescriptionOnStartString)
			.AddItem(RelatedEventNameString)
			.AddItem(RelatedEventDescriptionString);
		// Pages are length-prefixed, so the reader knows how many NarrativePage records follow.
		Buffer.AddItem(Pages.Count);
		for (int i = 0; i < Pages.Count; i++)
		{
			Pages[i].SerializeTo(Buffer, IsForSendingOverNetwork);
		}
	}

	public static Notification DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
	{
		// The type is read first because the constructor needs it to attach TypeData. Enum values
		// are cast straight from int without checking their range.
		NotificationType type = (NotificationType)InputBuffer.ReadInt32();
		Notification notification = new Notification(type);
		notification.Name = InputBuffer.ReadString();
		notification.Description = InputBuffer.ReadString();
		notification.RelatedAllianceType = (AllianceType)InputBuffer.ReadInt32();
		notification.RelatedRaceType = (RaceType)InputBuffer.ReadInt32();
		notification.RelatedDiseaseType = (DiseaseType)InputBuffer.ReadInt32();
		notification.RelatedEventType = (NodeEventType)InputBuffer.ReadInt32();
		notification.RelatedRaceActionType = (RaceActionType)InputBuffer.ReadInt32();
		notification.RelatedMetaMapNodeType = (MetaMapNodeType)InputBuffer.ReadInt32();
		notification.RelatedInt = InputBuffer.ReadInt32();
		notification.RelatedActionNameString = InputBuffer.ReadString();
		notification.RelatedActionDescriptionString = InputBuffer.ReadString();
		notification.RelatedActionDescriptionOnStartString = InputBuffer.ReadString();
		notification.RelatedEventNameString = InputBuffer.ReadString();
		notification.RelatedEventDescriptionString = InputBuffer.ReadString();
		// A count of zero or less adds no pages.
		int num = InputBuffer.ReadInt32();
		for (int i = 0; i < num; i++)
		{
			notification.Pages.Add(NarrativePage.DeserializeFrom(InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion));
		}
		return notification;
	}

	/// <summary>
	/// Example: a RaceActionFinished notification with a non-zero action returns that action's
	/// NotificationIcon, or BaseIcon if that icon is null. EventStarted works the same way with its
	/// event, and every other type gets BaseIcon.
	/// </summary>
	public IGameImage GetIcon()
	{
		// Starts null so that a missing or unset specific icon falls through to the type's
		// BaseIcon below.
		IGameImage gameImage = null;
		switch (TypeData.Type)
		{
		case NotificationType.RaceActionStarted:
		case NotificationType.RaceActionPassiveLogged:
		case NotificationType.RaceActionFinished:
			// A zero action type means no specific action, so the type default is used.
			if (RelatedRaceActionType != 0)
			{
				gameImage = RelatedRaceActionType.GetData().NotificationIcon;
			}
			break;
		case NotificationType.EventStarted:
			if (RelatedEventType != 0)
			{
				gameImage = RelatedEventType.GetData().NotificationIcon;
			}
			break;
		}
		if (gameImage == null)
		{
			gameImage = TypeData.BaseIcon;
		}
		return gameImage;
	}

	public float GetHueShift()
	{
		// -1 is the result whenever no race hue applies. Only the three race-action types with a
		// non-zero race, and an action whose SkipHueShiftOnIcon is false, return the race's
		// ShipHueShift.
		float result = -1f;
		switch (TypeData.Type)
		{
		case NotificationType.RaceActionStarted:
		case NotificationType.RaceActionPassiveLogged:
		case NotificationType.RaceActionFinished:
			if (RelatedRaceType != 0 && !RelatedRaceActionType.GetData().SkipHueShiftOnIcon)
			{
				result = RelatedRaceType.GetData().ShipHueShift;
			}
			break;
		}
		return result;
	}

	public void RenderTooltip(UnityRenderer R, int tooltipMaxWidth, int buttonX, int buttonY, int currentX, int currentY, float headerFontSize, BitmapFontType headerFontType, float fontSize, BitmapFontType fontType)
	{
		// Draws directly through R. The returned string is discarded because nothing is added to
		// the buffer when a renderer is given.
		GetTooltipOrDispatchProgressLogText(R, tooltipMaxWidth, buttonX, buttonY, currentX, currentY, headerFontSize, headerFontType, fontSize, fontType);
	}

	public string GetDispatchProgressLogText()
	{
		// A null renderer makes the shared builder append text to the buffer instead of drawing,
		// and all the layout arguments go unused.
		return GetTooltipOrDispatchProgressLogText(null, 0, 0, 0, 0, 0, 0f, BitmapFontType.None, 0f, BitmapFontType.None);
	}

	private string GetTooltipOrDispatchProgressLogText(UnityRenderer R, int tooltipMaxWidth, int buttonX, int buttonY, int currentX, int currentY, float headerFontSize, BitmapFontType headerFontType, float fontSize, BitmapFontType fontType)
	{
		// Clears anything left over so that only this call's text is returned.
		dispatchProgressLogTextBuffer.EnsureResetForNextUpdate();
		string text = string.Empty;
		switch (TypeData.Type)
		{
		case NotificationType.RaceActionStarted:
		case NotificationType.RaceActionPassiveLogged:
		case NotificationType.RaceActionFinished:
		{
			if (RelatedRaceActionType == RaceActionType.None)
			{
				text = "??? action";
			}
			else
			{
				text = "[#ffcd21]" + RelatedActionNameString;
			}
			// The header is the action name (or a placeholder), then " - ", then the race's
			// ColorHex followed by its NamePlural.
			text = text + " - " + RelatedRaceType.GetData().ColorHex + RelatedRaceType.GetData().NamePlural;
			if (R == null)
			{
				dispatchProgressLogTextBuffer.Add(text);
			}
			else
			{
				R.DrawSpriteText(text, currentX, currentY, headerFontSize, ColorMath.White, headerFontType, DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted);
			}
			// Places the description one header line (15) lower. currentY is a parameter copy, so
			// the caller's value is not changed.
			currentY += 15;
			// Started notifications show the on-start description; passive-logged and finished
			// ones show the general description.
			string text2 = ((TypeData.Type != NotificationType.RaceActionStarted) ? RelatedActionDescriptionString : RelatedActionDescriptionOnStartString);
			if (R == null)
			{
				dispatchProgressLogTextBuffer.Add("\n").Add(text2);
			}
			else
			{
				string text3 = text2;
				// Word-wraps the copy to tooltipMaxWidth in place through ref before it is drawn.
				ZenmevelSize zenmevelSize = R.MeasureAndWordWrapSpriteText(ref text3, tooltipMaxWidth, fontType, fontSize);
				R.DrawSpriteText(text3, currentX, currentY, fontSize, ColorMath.White, fontType, DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted);
			}
			break;
		}
		case NotificationType.EventStarted:
		{
			if (RelatedEventType == NodeEventType.None)
			{
				text = "??? event";
			}
			else
			{
				text = "[#ffcd21]" + RelatedEventNameString;
			}
			string text2 = text;
			// The event header spans two lines (event name, then Name and race), which is why the
			// description below is offset by 30 instead of 15.
			text = text2 + "\n" + Name + " - " + RelatedRaceType.GetData().ColorHex + RelatedRaceType.GetData().NamePlural;
			if (R == null)
			{
				dispatchProgressLogTextBuffer.Add(text);
			}
			else
			{
				// Uses a fixed font here instead of headerFontType.
				R.DrawSpriteText(text, currentX, currentY, headerFontSize, ColorMath.White, BitmapFontType.ZektonWhiteBoldForParagraphsTight, DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted);
			}
			currentY += 30;
			string text4 = RelatedEventDescriptionString;
			if (R == null)
			{
				dispatchProgressLogTextBuffer.Add("\n").Add(text4);
			}
			else
			{
				string text3 = text4;
				ZenmevelSize zenmevelSize = R.MeasureAndWordWrapSpriteText(ref text3, tooltipMaxWidth, fontType, fontSize);
				R.DrawSpriteText(text3, currentX, currentY, fontSize, ColorMath.White, fontType, DrawIn.ScreenUnits, DrawLayer.GUI_ButtonsUnsorted);
			}
			break;
		}
		default:
			// Any other notification type adds no text; it only logs the missing case.
			ZenmevelDebugging.ZenmevelDebugLogSingleLine("Missing tooltip entry for " + TypeData.Type, Verbosity.Displayed);
			break;
		}
		return dispatchProgressLogTextBuffer.GetStringAndResetForNextUpdate();
	}
}
