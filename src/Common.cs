using System;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Static helpers for time, text formatting and 2D collision maths, and the shared id enums.
/// </summary>
public class Common
{
    /// <summary>
    /// Ball ids in the row order of Game.masterBallData.
    /// </summary>
    public enum CommonBallId
    {
        Ball = 0,
        BombBall = 1,
        SlowBall = 2,
        DrillBall = 3,
        RocketBall = 4,
        FairyBall = 5,
        MagnetBall = 6,
        FighterBall = 7,
    }

    /// <summary>
    /// Present types are the keys of PlayerData.item (1 coins, 4 rubies).
    /// </summary>
    public enum PresentType
    {
        Coin = 1,
        Ruby = 4,
    }

    /// <summary>
    /// Indexes of PlayerData.tutorialDone: the tutorials shown when waves 4 and 7 unlock a new cat ball.
    /// </summary>
    public enum Tutorial
    {
        UnlockFirstCat = 1,
        UnlockSecondCat = 6,
    }

    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static int GetNowTimeSecondsSince1970()
    {
        return (int)(DateTime.UtcNow - Epoch).TotalSeconds;
    }

    public static int GetCurrentTime()
    {
        return GetNowTimeSecondsSince1970();
    }

    /// <summary>
    /// Local time as "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    public static string GetNowDateTimeStr()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// "mm:ss", or "hh:mm:ss" from one hour up.
    /// </summary>
    public static string FormatSecToTime(int sec)
    {
        if (sec < 0)
        {
            sec = 0;
        }
        int hours = sec / 3600;
        int minutes = (sec % 3600) / 60;
        int seconds = sec % 60;
        if (hours > 0)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
        }
        return string.Format("{0:D2}:{1:D2}", minutes, seconds);
    }

    /// <summary>
    /// Zero-padded to at least digits characters, e.g. (42, 6) gives "000042".
    /// </summary>
    public static string CovertIntToString(int value, int digits)
    {
        return value.ToString("D" + digits, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Fills the "%s" of a mission description with its threshold.
    /// </summary>
    public static string FormMissionConditionString(string description, int threshold)
    {
        if (string.IsNullOrEmpty(description))
        {
            return threshold.ToString();
        }
        return description.Replace("%s", threshold.ToString());
    }

    /// <summary>
    /// Angle from "from" to "to" in the XZ plane, 0..360 degrees.
    /// </summary>
    public static float Angle360(Vector3 from, Vector3 to)
    {
        double a = Math.Atan2(to.x, to.z) - Math.Atan2(from.x, from.z);
        double deg = a * 180.0 / Math.PI;
        deg = deg % 360.0;
        if (deg < 0)
        {
            deg += 360.0;
        }
        return (float)deg;
    }

    /// <summary>
    /// Normal of the side of an axis-aligned box (size 1 scaled by boxScale, in the XZ plane) that a
    /// sphere touches: the side with the smaller overlap. Vector3.zero when the two do not overlap or
    /// the sphere already moves away from that side.
    /// </summary>
    public static Vector3 calNormalWhenSphereHitBox2D(Vector3 boxCenter, Vector3 boxScale, Vector3 sphereCenter, float radius, Vector3 velocity)
    {
        float dx = sphereCenter.x - boxCenter.x;
        float dz = sphereCenter.z - boxCenter.z;
        float overlapX = Math.Abs(boxScale.x) * 0.5f + radius - Math.Abs(dx);
        float overlapZ = Math.Abs(boxScale.z) * 0.5f + radius - Math.Abs(dz);
        if (overlapX <= 0f || overlapZ <= 0f)
        {
            return Vector3.zero;
        }

        Vector3 normal;
        if (overlapX < overlapZ)
        {
            normal = new Vector3(dx < 0f ? -1f : 1f, 0f, 0f);
        }
        else
        {
            normal = new Vector3(0f, 0f, dz < 0f ? -1f : 1f);
        }

        if (velocity.x * normal.x + velocity.z * normal.z >= 0f)
        {
            return Vector3.zero;
        }
        return normal;
    }

    /// <summary>
    /// Major.minor of iOS when running on it, otherwise 0.
    /// </summary>
    public static float getIOSVersion()
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Create("IOS")))
        {
            return 0f;
        }
        Version v = Environment.OSVersion.Version;
        return float.Parse(v.Major + "." + v.Minor, CultureInfo.InvariantCulture);
    }
}
