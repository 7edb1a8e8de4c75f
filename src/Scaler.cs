/// <summary>
/// Animates a float Scale from MinScale toward MaxScale at Increment per unit of game delta time,
/// as a single rise or a rise then fall. Reset starts a cycle, and Update, called once per frame,
/// advances it. HasFinished is set when a cycle completes and is cleared only by Reset.
/// </summary>
public class Scaler
{
  public float Increment;
  public float MinScale;
  public float MaxScale;
  public float Scale;
  public bool IsCountingUp = true;
  public bool CountsUpAndDown;
  public bool HasFinished;

  public Scaler(float Increment, float MinScale, float MaxScale, bool CountsUpAndDown)
  {
    this.Increment = Increment;
    this.MinScale = MinScale;
    this.MaxScale = MaxScale;
    this.CountsUpAndDown = CountsUpAndDown;
    this.Reset();
  }

  public void Reset()
  {
    this.IsCountingUp = true;
    this.Scale = this.MinScale;
    this.HasFinished = false;
  }

  public void Update()
  {
    if (this.IsCountingUp)
    {
      this.Scale += this.Increment * World.Instance.GetGameDeltaTime(false);
      if ((double) this.Scale < (double) this.MaxScale)
        return;
      // At MaxScale, a two-way scaler clamps and turns around, while a one-way scaler snaps back
      // to MinScale and finishes.
      if (this.CountsUpAndDown)
      {
        this.Scale = this.MaxScale;
        this.IsCountingUp = false;
      }
      else
      {
        this.Scale = this.MinScale;
        this.HasFinished = true;
      }
    }
    else
    {
      this.Scale -= this.Increment * World.Instance.GetGameDeltaTime(false);
      if ((double) this.Scale > (double) this.MinScale)
        return;
      this.Scale = this.MinScale;
      this.IsCountingUp = true;
      this.HasFinished = true;
    }
  }
}
