/*
 * Holds an unchangeable bundle of text, vertical speed, lifetime and color for floating text. The
 * private constructor means it can only be built through Create. The speed and lifetime match the
 * MovementSpeedY and TimeToLive arguments that NonSimFloatingText.Create takes.
 */
using UnityEngine;

public class NonSimFloatingTextTemplate {

  public readonly string TextToDisplayOnHit;
  public readonly float TextMovementSpeedY;
  public readonly float TextTimeToLive;
  public readonly Color TextColor;

  private NonSimFloatingTextTemplate( string TextToDisplayOnHit, float TextMovementSpeedY, float TextTimeToLive, Color TextColor ) {
    this.TextToDisplayOnHit = TextToDisplayOnHit;
    this.TextMovementSpeedY = TextMovementSpeedY;
    this.TextTimeToLive = TextTimeToLive;
    this.TextColor = TextColor;
  }

  public static NonSimFloatingTextTemplate Create( string TextToDisplayOnHit, float TextMovementSpeedY, float TextTimeToLive, Color TextColor ) {
    return new NonSimFloatingTextTemplate( TextToDisplayOnHit, TextMovementSpeedY, TextTimeToLive, TextColor );
  }
}
