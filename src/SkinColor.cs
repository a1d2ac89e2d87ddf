/*
 * Serializable pairing of a color name string with a RuntimeAnimatorController.
 */
using System;
using UnityEngine;

[Serializable]
public struct SkinColor
{
    public string color;
    public RuntimeAnimatorController controller;
}
