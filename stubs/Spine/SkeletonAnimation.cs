// Stand-in for the Spine Unity runtime (spine-unity): the components in the global namespace, where
// the game's files find them with `using Spine;`, `using Spine.Unity;` or neither. SkeletonAnimation
// plays named animations of its SkeletonDataAsset (Spine JSON in a TextAsset) with game time.
// SkeletonGhost and BoneFollower hold what the game sets; there is no rendering.
// The game's own spine-unity/SkeletonAnimation.cs declares UpdateBonesDelegate.
using System;
using Spine;
using UnityEngine;

namespace Spine.Unity
{
    // Named by the game's `using Spine.Unity;` lines; its types stand in the global namespace.
}

public class SkeletonRenderer : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;
    [NonSerialized] public Skeleton skeleton;
    [NonSerialized] public bool valid;

    public virtual void Awake()
    {
        Reset();
    }

    // A new skeleton from the data asset; as in Spine, the old one stays when there is no data.
    public virtual void Reset()
    {
        SkeletonData data = skeletonDataAsset == null ? null : skeletonDataAsset.GetSkeletonData(false);
        valid = data != null;
        if (valid)
        {
            skeleton = new Skeleton(data);
        }
    }
}

public class SkeletonAnimation : SkeletonRenderer
{
    public bool loop;
    public float timeScale = 1f;
    public bool IsActive;
    [NonSerialized] public Spine.AnimationState state;

    private string m_animationName;

    // The animation playing on track 0; setting it plays that animation with `loop`.
    public string AnimationName
    {
        get
        {
            TrackEntry entry = state?.GetCurrent(0);
            return entry == null ? null : entry.Animation.Name;
        }
        set
        {
            m_animationName = value;
            if (state == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                state.ClearTrack(0);
            }
            else
            {
                state.SetAnimation(0, value, loop);
            }
        }
    }

    // A new state (no handlers) playing the last set AnimationName, on a new skeleton.
    public override void Reset()
    {
        base.Reset();
        if (!valid)
        {
            return;
        }
        state = new Spine.AnimationState(skeleton.Data);
        if (!string.IsNullOrEmpty(m_animationName))
        {
            state.SetAnimation(0, m_animationName, loop);
        }
    }

    public virtual void Update()
    {
        if (state != null)
        {
            state.Update(Time.deltaTime * timeScale);
        }
    }
}

public class SkeletonDataAsset : ScriptableObject
{
    public AtlasAsset[] atlasAssets = new AtlasAsset[0];
    public TextAsset skeletonJSON;
    [NonSerialized] private SkeletonData m_skeletonData;

    // Drops the parsed data; the next GetSkeletonData reads skeletonJSON again.
    public void Reset()
    {
        m_skeletonData = null;
    }

    public SkeletonData GetSkeletonData(bool quiet)
    {
        if (skeletonJSON == null)
        {
            if (!quiet)
            {
                Debug.LogError("Skeleton JSON file not set for SkeletonData asset: " + name);
            }
            return null;
        }
        if (m_skeletonData == null)
        {
            m_skeletonData = SkeletonJson.ReadSkeletonData(skeletonJSON.text, skeletonJSON.name);
        }
        return m_skeletonData;
    }
}

// Atlases hold textures only; there are none to drop here.
public class AtlasAsset : ScriptableObject
{
    public void Reset()
    {
    }
}

public class BoneFollower : MonoBehaviour
{
    public SkeletonRenderer skeletonRenderer;
    public string boneName;
    public bool followBoneRotation = true;
    [NonSerialized] public Bone bone;

    public SkeletonRenderer SkeletonRenderer
    {
        get { return skeletonRenderer; }
        set
        {
            skeletonRenderer = value;
            bone = null;
        }
    }
}

public class SkeletonGhost : MonoBehaviour
{
    public bool ghostingEnabled = true;
    public Color32 color = new Color32(0xFF, 0xFF, 0xFF, 0x00);
}

[AttributeUsage(AttributeTargets.Field)]
public class SpineAnimation : PropertyAttribute
{
}
