/// <summary>
/// The backdrop rectangle behind the camera's view, sized as a share of the screen (1, 1 is the
/// whole screen); the theme editor sets it to the full screen.
/// </summary>
public class ScreenBackRect
{
    private float widthPercent = 1f;
    private float heightPercent = 1f;

    public void SetScreenPercentage( float WidthPercent, float HeightPercent )
    {
        this.widthPercent = WidthPercent;
        this.heightPercent = HeightPercent;
    }
}
