/*
 * Declares pre-render and post-render camera callbacks whose bodies are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class FogCamera : MonoBehaviour
{
    public virtual void OnPreRender()
    {
    }

    public virtual void OnPostRender()
    {
    }

    public virtual void Main()
    {
    }
}
