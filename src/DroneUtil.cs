/*
 * Random placement helpers for the drone bots. Both drone offsets are relative to the hero: x lies
 * within ±375, and y is the hero's body height plus a per-drone lift plus up to 150 more. The
 * drift target is a small random offset around zero. The two offset functions read MainFrame's
 * hero, so a hero must exist when they are called.
 */
using UnityEngine;

public class DroneUtil {

    private const float kDroneAreaHalfWidth = 375f;
    private const float kDroneAreaHeight = 150f;

    ///////////////////////////////////////////////////////////////////////////////
    // AlignProjDrone
    private const float KDrone1YFromHeroCap = 125f;

    ///////////////////////////////////////////////////////////////////////////////
    // Drone2
    private const float KDrone2YFromHeroCap = 200f;

    public const float kFloatingCycle = 5f;
    public const float kFloatingAreaHalfWidth = 37.5f;

    public DroneUtil() {
    }

    ///////////////////////////////////////////////////////////////////////////////
    // AlignProjDrone

    public static Vector3 RandDrone1RelativePosFromHero() {
        float heroBodyHeight = MainFrame._battleObjMgr._hero._bodyHeight;

        // For example, a body height of 100 gives y in [225, 375] for this drone and [300, 450]
        // for Drone2.
        return new Vector3(
            Random.Range(-kDroneAreaHalfWidth, kDroneAreaHalfWidth),
            heroBodyHeight + KDrone1YFromHeroCap + Random.Range(0f, kDroneAreaHeight),
            0f
            );
    }

    ///////////////////////////////////////////////////////////////////////////////
    // Drone2
    public static Vector3 RandDrone2RelativePosFromHero() {
        float heroBodyHeight = MainFrame._battleObjMgr._hero._bodyHeight;

        return new Vector3(
            Random.Range(-kDroneAreaHalfWidth, kDroneAreaHalfWidth),
            heroBodyHeight + KDrone2YFromHeroCap + Random.Range(0f, kDroneAreaHeight),
            0f
            );
    }

    /// <summary>
    /// Drift targets lie inside a 75 by 75 square centered on the drone's resting offset.
    /// </summary>
    public static Vector3 RandFloatingTargetPos() {
        return new Vector3(
            Random.Range(-kFloatingAreaHalfWidth, kFloatingAreaHalfWidth),
            Random.Range(-kFloatingAreaHalfWidth, kFloatingAreaHalfWidth),
            0f
            );
    }

}
