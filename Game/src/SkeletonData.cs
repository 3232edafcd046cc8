/*
 * Serializable pair of a Spine skeleton data asset and the material used to render it.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

[System.Serializable]
public class SkeletonData
{
    public SkeletonDataAsset skeletonDataAsset;
    public Material material;
}
