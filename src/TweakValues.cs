/*
 * Serializable bundle of gameplay tuning values, with static folder and file name fields for a
 * tweak-values text file.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class TweakValues
{

    /// <summary>
    /// Application.dataPath is read once, when these static fields initialize.
    /// </summary>
    public static string fileLoc = Application.dataPath + "//Resources//Data"; //File location
    public static string fileName = "tweakValues.txt"; //File name

    //Variables
    public int GridSize;
    public float MinSpeed;
    public float MaxSpeed;
    public float AccelerationRate;
    public float MaxAcceleration;
    public float StakePlacingRadius;
    public int StunLength;
    public float DashSpeed;
    public float DashDistance;
    public int DashCooldown;
    public bool CameraShakeOn;
}
