/*
 * Holds two small camera types: CameraNumeric, a MonoBehaviour with no behaviour of its own, and
 * CameraTypes, which pairs a relative camera position with a camera type fixed at construction and
 * exposes both read-only.
 */
using System;
using UnityEngine;

public class CameraNumeric : MonoBehaviour
{
    public CameraNumeric()
    {
    }
}

public class CameraTypes
{
    private ParkingGame.Cameras.RelativeCameraPosition currentPosition;
    private ParkingGame.Cameras.CameraType currentType;

    public CameraTypes(ParkingGame.Cameras.RelativeCameraPosition position, ParkingGame.Cameras.CameraType type)
    {
        this.currentPosition = position;
        this.currentType = type;
    }

    /// <summary>Type </summary>
    public ParkingGame.Cameras.CameraType Type
    {
        get
        {
            return this.currentType;
        }
    }

    /// <summary>Position </summary>
    public ParkingGame.Cameras.RelativeCameraPosition Position
    {
        get
        {
            return this.currentPosition;
        }
    }

    /// <summary>
    /// Six values, numbered 0 to 5 in declared order.
    /// </summary>
    public enum KeyC
    {
        Back,
        Outside,
        Center,
        Front,
        Right,
        Left
    };
}
