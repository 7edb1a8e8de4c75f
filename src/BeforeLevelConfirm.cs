/// <summary>
/// Singleton popup variant built in confirm mode, with accept and reject buttons.
/// </summary>
public class BeforeLevelConfirm : BeforeLevelPopup {

	private BeforeLevelConfirm() : base( true ) {
		
	}

	public static BeforeLevelConfirm Instance = new BeforeLevelConfirm();
}
