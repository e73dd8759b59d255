/// <summary>
/// Declares a void callback type that takes one SkeletonRenderer argument.
/// </summary>
public delegate void UpdateBonesDelegate (SkeletonRenderer skeletonRenderer);
