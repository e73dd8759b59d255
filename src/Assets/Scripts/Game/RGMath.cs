using UnityEngine;

public static class RGMath
{
    // Velocity that covers the distance left in 'divider' seconds: fast when far, slowing as it nears.
    public static Vector3 Zeno(Vector3 current, Vector3 destination, float divider)
    {
        // Example: distance 10 with divider 5 gives 2 per second. A divider of zero yields
        // infinite or NaN components.
        return (destination - current) / divider;
    }

    public static Vector3 ClampMinimumMagnitude(Vector3 vector, float minimum)
    {
        float magnitude = vector.magnitude;
        // A zero vector has no direction, so it is returned as is. Example: magnitude 2 with
        // minimum 5 is scaled by 2.5.
        if (magnitude > 0f && magnitude < minimum)
        {
            return vector * (minimum / magnitude);
        }
        return vector;
    }

    public static Vector3 RandomVector3(Vector3 min, Vector3 max)
    {
        return new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z));
    }

    // Wraps a flat position onto a circle of the given radius around the origin: x runs along the rim,
    // y rises above it; rotation (degrees) turns the object to stand upright on the rim.
    public static void CartesionToPolar(Vector3 position, ref Vector2 output, ref float rotation, float radius)
    {
        // The arc length over the radius gives the angle in radians. x = 0 maps to (0, radius +
        // y), the top of the circle. The radius must be nonzero.
        float angle = position.x / radius;
        float distance = radius + position.y;
        output = new Vector2(Mathf.Sin(angle) * distance, Mathf.Cos(angle) * distance);
        rotation = -angle * Mathf.Rad2Deg;
    }
}
