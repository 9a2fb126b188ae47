/*
 * Serializable pairing of a transform with its textures, editable in the Unity inspector.
 */
using UnityEngine;
using System;

/// <summary>
/// 坦克实体
/// </summary>
[Serializable]
public class TankEntity
{
    public Texture[] tex;
    public Transform trans;
}
