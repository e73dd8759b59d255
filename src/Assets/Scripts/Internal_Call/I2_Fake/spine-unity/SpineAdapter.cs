/*
 * Contract for Spine skeleton animators: three bone-update events, a LateUpdate step, and the
 * Skeleton they drive.
 */
using UnityEngine;
using Spine;

public interface ISkeletonAnimation
{
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;
    void LateUpdate();
    Skeleton Skeleton { get; }
}
