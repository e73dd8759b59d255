/*
 * Holds one on-screen Spine character and forwards tint and animation changes to its skeleton.
 */
using Spine.Unity;
using UnityEngine;

// A portrait shown by DialoguePortraitManager: its Spine object, side and tint.
public class SceneActor
{
    public string Tag;
    public SkeletonAnimation SpineAnimationObject;
    public bool IsLeft;
    public Renderer SceneActorRenderer;

    private Color m_spineColor = Color.white;
    /// <summary>
    /// The getter returns the cached value, not the skeleton's, so a tint set directly on the
    /// skeleton is not reflected here. SpineAnimationObject must be assigned before this is set.
    /// </summary>
    public Color SpineColor
    {
        get { return m_spineColor; }
        set
        {
            m_spineColor = value;
            SpineAnimationObject.skeleton.R = value.r;
            SpineAnimationObject.skeleton.G = value.g;
            SpineAnimationObject.skeleton.B = value.b;
            SpineAnimationObject.skeleton.A = value.a;
        }
    }

    public void SetAnimation(string animationName, bool loop)
    {
        // Set first because assigning AnimationName starts the animation with the loop flag
        // already in place.
        SpineAnimationObject.loop = loop;
        SpineAnimationObject.AnimationName = animationName;
    }
}
