/// <summary>
/// Produces a side-to-side ShakeOffset that steps one unit per Update between -MaxShakeOffset and
/// MaxShakeOffset for ShakeCount updates, then holds at zero.
/// </summary>
public class Shaker
{
  public int ShakeCount;
  public int MaxShakeOffset;
  public int ShakeOffset;
  public bool ShakeLeft;

  public Shaker(int ShakeCount, int MaxShakeOffset)
  {
    this.ShakeCount = ShakeCount;
    this.MaxShakeOffset = MaxShakeOffset;
  }

  public void Update()
  {
    if (this.ShakeCount > 0)
    {
      --this.ShakeCount;
      if (this.ShakeLeft)
      {
        // An update that hits a limit only turns around and does not move.
        if (this.ShakeOffset <= -this.MaxShakeOffset)
          this.ShakeLeft = false;
        else
          --this.ShakeOffset;
      }
      else if (this.ShakeOffset >= this.MaxShakeOffset)
        this.ShakeLeft = true;
      else
        ++this.ShakeOffset;
    }
    else
      this.ShakeOffset = 0;
  }
}
