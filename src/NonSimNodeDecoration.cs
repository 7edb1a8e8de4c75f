/*
 * Animates a decoration hovering around a map node: each step pulses its scale between 0.5 and 1
 * and moves its offset toward a random waypoint 90 to 110 units from the zero offset. Turning is
 * limited by a maximum angular speed, and forward distance shrinks to as little as half when the
 * decoration faces away from its waypoint. A new waypoint is picked when the current one could be
 * reached this step or when a full second has passed without getting closer, tracked across steps
 * through the closest-distance and seconds fields.
 */
using System;
using UnityEngine;

public class NonSimNodeDecoration {
    #region Members
    // instance data  
    public Vector2 CurrentOffset;
    public Vector2 DestinationOffset;
    public Vector2 CurrentVector;
    public double CurrentAngleRadians;
    /// <summary>
    /// Starts at a random size between 0.5 and 1 and, with ScalingUp false, first shrinks toward
    /// 0.5.
    /// </summary>
    public float Scale = Configuration.FrivolousRandom.NextFloat(0.5f, 1f);
    public float ScaleSpeed = Configuration.FrivolousRandom.NextFloat(0.8f, 1.4f);
    public float SecondsSinceGotCloserToDestination = 0;

    private double ClosestDistanceToDestinationSinceSet;
    public bool ScalingUp;
    #endregion

    public void DoDecorationStep(float effectiveDeltaTime, float MaxVelocity, float MaxAngularVelocity)
    {
        #region Scaling
        // Uses Game.Instance.GameDeltaTime rather than effectiveDeltaTime; for example a
        // ScaleSpeed of 1 and a delta of 0.1 change scale by 0.1 per step, clamped to the 0.5 to 1
        // range where the direction flips.
        if (ScalingUp)
        {
            Scale += Game.Instance.GameDeltaTime * ScaleSpeed;
            if (Scale >= 1)
            {
                Scale = 1;
                ScalingUp = false;
            }
        }
        else
        {
            Scale -= Game.Instance.GameDeltaTime * ScaleSpeed;
            if (Scale <= 0.5f)
            {
                Scale = 0.5f;
                ScalingUp = true;
            }
        }
        #endregion
        Vector2 movementDestination = this.DestinationOffset;
        double maxMovementDistanceThisFrame = MaxVelocity;
        double movementDistanceToClosestApproachPossible = maxMovementDistanceThisFrame * effectiveDeltaTime;
        double currentDistanceToMovementDestination = CurrentOffset.GetDistanceTo(movementDestination, false);

        // At most 50 waypoints are drawn per step, so a destination that keeps landing within
        // reach cannot loop forever.
        int WatchdogCounter = 50;
        while ((movementDistanceToClosestApproachPossible >= currentDistanceToMovementDestination || SecondsSinceGotCloserToDestination >= 1f) &&
            WatchdogCounter > 0)
        {
            WatchdogCounter--;
            #region Generate Next Waypoint
            movementDestination = this.DestinationOffset = ZenmevelPoint.ZeroZeroPoint.GetRandomPointWithinDistance(Configuration.PermanentRandom, 90, 110).ToVector2();
            currentDistanceToMovementDestination = CurrentOffset.GetDistanceTo(movementDestination, false);
            ClosestDistanceToDestinationSinceSet = currentDistanceToMovementDestination;
            SecondsSinceGotCloserToDestination = 0;
            #endregion
        }

        double angleToMovementDestination = Mat.AngleBetweenPointsRadiansDouble(CurrentOffset.x, CurrentOffset.y, movementDestination.x, movementDestination.y);

        double actualAngleToFace;
        // A negative angle snaps straight to face the waypoint; otherwise the turn below is
        // limited.
        if (CurrentAngleRadians < 0)
        {
            actualAngleToFace = Mat.SetAngleAndEnsureWithinRange(angleToMovementDestination, Math.PI * 2);
        }
        else
        {
            double radiansInCircle = Math.PI * 2;
            double npcAngle = CurrentAngleRadians;
            double playerAngle = angleToMovementDestination;
            //so, ok, first off, figure out the closest one
            double differenceFromPlayerCounterClock;
            // Counter-clockwise and clockwise gaps to the target are both measured and the smaller
            // wins; for example from 0.5 to 6.0 radians the counter-clockwise gap is 5.5 and the
            // clockwise gap about 0.78, so the turn is clockwise.
            if (npcAngle <= playerAngle)
                differenceFromPlayerCounterClock = playerAngle - npcAngle;
            else
                differenceFromPlayerCounterClock =
                    radiansInCircle - (npcAngle - playerAngle);

            double differenceFromPlayerClockwise;
            if (npcAngle >= playerAngle)
                differenceFromPlayerClockwise = npcAngle - playerAngle;
            else
                differenceFromPlayerClockwise =
                    npcAngle + (radiansInCircle - playerAngle);

            bool useCounterClock = differenceFromPlayerCounterClock <=
                                   differenceFromPlayerClockwise;
            double smallerRadiansDifferenceToPlayer = useCounterClock ?
                                    differenceFromPlayerCounterClock :
                                    differenceFromPlayerClockwise;
            //figure out if we're using the counter-clockwise delta or the clockwise one
            double howMuchWeMightTurnThisFrame = MaxAngularVelocity * effectiveDeltaTime;
            double turnRadians = smallerRadiansDifferenceToPlayer;
            //constrain to the maximum
            if (turnRadians >= 0)
            {
                if (turnRadians > howMuchWeMightTurnThisFrame)
                    turnRadians = howMuchWeMightTurnThisFrame;
            }
            else
            {
                if (-turnRadians > howMuchWeMightTurnThisFrame)
                    turnRadians = -howMuchWeMightTurnThisFrame;
            }
            // Clockwise turns are applied as a negative angle change, after clamping to
            // MaxAngularVelocity times the step time.
            if (!useCounterClock)
                turnRadians = -turnRadians;
            actualAngleToFace = Mat.SetAngleAndEnsureWithinRange(CurrentAngleRadians + turnRadians, radiansInCircle);
            double absoluteRadians = Math.Abs(smallerRadiansDifferenceToPlayer);
            double percentOfEfficiency;
            // Speed scales by the gap before turning: 45 degrees off gives 1 - 0.5 * 0.5 = 0.75.
            if (absoluteRadians >= (Math.PI / 2.0))
                percentOfEfficiency = 0.50; //lowest contribution if scalar is 90-180 degrees off of destination
            else if (absoluteRadians <= 0)
                percentOfEfficiency = 1.0;
            else
                percentOfEfficiency = (float)(1.0 -
                                      (0.50 * (absoluteRadians / (Math.PI / 2.0))));
            movementDistanceToClosestApproachPossible *= percentOfEfficiency;
        }
        double actualMovementX = (float)(Math.Cos(actualAngleToFace) * movementDistanceToClosestApproachPossible);
        double actualMovementY = (float)(Math.Sin(actualAngleToFace) * movementDistanceToClosestApproachPossible);
        CurrentAngleRadians = actualAngleToFace;

        Vector2 potentiallyPriorOffset = this.CurrentOffset;
        this.CurrentOffset.x += (float)actualMovementX;
        this.CurrentOffset.y += (float)actualMovementY;
        EmitOnMovementParticleEffects();

        // Each step that fails to beat the closest distance so far adds to
        // SecondsSinceGotCloserToDestination; reaching 1 second makes the next step pick a new
        // waypoint.
        double newDist = CurrentOffset.GetDistanceTo(movementDestination, false);
        if (newDist >= ClosestDistanceToDestinationSinceSet)
        {
            SecondsSinceGotCloserToDestination += effectiveDeltaTime;
        }
        else
        {
            SecondsSinceGotCloserToDestination = 0;
            ClosestDistanceToDestinationSinceSet = newDist;
        }
    }

    private void EmitOnMovementParticleEffects()
    {
        
    }
}
