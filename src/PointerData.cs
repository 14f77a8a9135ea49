/*
 * Serializable record of one pointer's id, target object, current and previous positions, and
 * started flag.
 */
using System;
using UnityEngine;

[Serializable]
public class PointerData
{
    public int id;
    public GameObject target;
    public Vector2 position;
    public Vector2 previousPosition;
    public bool started;
}
