/*
 * Serializable record pairing a model name with one Material.
 */
using System;
using UnityEngine;

[Serializable]
public class TransparentMtrConfig
{
    public string modelname;
    public Material material;
}
