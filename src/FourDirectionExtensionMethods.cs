/// <summary>
/// Extension helpers for four-way directions that give the opposite direction, the next direction
/// clockwise (North, East, South, West), and whether a direction is vertical.
/// </summary>
public static class FourDirectionExtensionMethods {
    public static FourDirection GetOpposite(this FourDirection Direction) {
        switch (Direction) {
            case FourDirection.North:
                return FourDirection.South;
            case FourDirection.East:
                return FourDirection.West;
            case FourDirection.South:
                return FourDirection.North;
            case FourDirection.West:
                return FourDirection.East;
        }

        // Any value other than the four named directions comes back unchanged.
        return Direction;
    }

    public static FourDirection GetDirectionAt90Degrees(
        this FourDirection Direction) {
        switch (Direction) {
            case FourDirection.North:
                return FourDirection.East;
            case FourDirection.East:
                return FourDirection.South;
            case FourDirection.South:
                return FourDirection.West;
            case FourDirection.West:
                return FourDirection.North;
        }

        // Applying this twice gives the same result as GetOpposite, for example North to East to
        // South.
        return Direction;
    }

    /// <summary>
    /// Only North and South count as vertical; every other value, including unnamed ones, is false.
    /// </summary>
    public static bool GetIsVertical(this FourDirection Direction) {
        switch (Direction) {
            case FourDirection.North:
            case FourDirection.South:
                return true;
        }

        return false;
    }
}
